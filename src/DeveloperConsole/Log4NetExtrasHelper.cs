/*
 * Builds nested, tab-indented text descriptions of Unity objects, game objects, components and
 * transforms, and adds a destroy helper that chooses immediate or deferred destruction. Each
 * public FullDescription wraps its private PartialDescription in braces, with the body one indent
 * level deeper than the closing brace. The descriptions recurse: a game object describes its
 * transform and its components, and a transform describes each child game object in full, so a
 * hierarchy is walked depth-first with one more tab per level. The more specific overloads reuse
 * the base Object fields by casting to a base type and calling that overload.
 */
using UnityEngine;
using System;

namespace BelmeZa
{

	/// <summary>
	/// Generates full-descriptions of Unity UnityEngine.Object types.
	/// Use it this way:
	/// object.FullDescription()
	/// </summary>
	public static class UnityEngineObjectExtensions
	{
		public static string FullDescription(this UnityEngine.Object aObj, int aIndentLevel = 0)
		{
			// The static type is UnityEngine.Object, so Unity's overloaded == treats a destroyed
			// object as null too. The doubled braces are literal braces, giving text like
			// "{(UnityEngine.Object) null}".
			if (aObj == null) { return String.Format("{{({0}) null}}", typeof(UnityEngine.Object)); }
			// At level 0 the result is "{", a newline, the fields indented by one tab, a newline,
			// then "}" with no indent.
			return String.Format("{{\n{1}\n{0}}}", Indentation(aIndentLevel), PartialDescription(aObj, aIndentLevel + 1));
		}
		private static string PartialDescription(this UnityEngine.Object aObj, int aIndentLevel = 0)
		{
			if (aObj == null) { return String.Format("({0}) null", typeof(UnityEngine.Object)); }
			// The instance ID is printed twice, in decimal and as 8-digit hex; a negative ID such
			// as -2 shows as FFFFFFFE.
			return String.Format("{0}name: \"{1}\",\n" + "" +
								"{0}type: {2},\n" +
								"{0}instanceID: {3} (0x{3:X8}),\n" +
								"{0}hideFlags: {4}",
									Indentation(aIndentLevel),
									aObj.name,
									aObj.GetType(),
									aObj.GetInstanceID(),
									aObj.hideFlags);
		}

		public static string FullDescription(this UnityEngine.GameObject aGmObj, int aIndentLevel = 0)
		{
			if (aGmObj == null) { return String.Format("{{({0}) null}}", typeof(UnityEngine.GameObject)); }
			return String.Format("{{\n{1}\n{0}}}", Indentation(aIndentLevel), PartialDescription(aGmObj, aIndentLevel + 1));
		}
		private static string PartialDescription(this UnityEngine.GameObject aGmObj, int aIndentLevel = 0)
		{
			if (aGmObj == null) { return String.Format("({0}) null", typeof(UnityEngine.GameObject)); }
			// The array also holds the Transform. Because lComponents[i] is typed Component, the
			// Component overload is chosen, so that entry shows only the base Object fields. The
			// full transform detail comes from placeholder 7.
			Component[] lComponents = aGmObj.GetComponents<Component>();
			string[] lComponentStrings;
			if (lComponents != null)
			{
				lComponentStrings = new string[lComponents.Length];
				for (int i = 0; i < lComponents.Length; i++) { lComponentStrings[i] = lComponents[i].FullDescription(aIndentLevel + 1); }
			}
			else lComponentStrings = new string[0];
			// Placeholder 1 is already indented, so it has no leading {0}. The first component
			// gets {0} plus Indentation(1), and later ones get the join separator's aIndentLevel +
			// 1 tabs, so all of them line up one level in. With no components the line holds only
			// tabs.
			return String.Format("{1},\n" +
								"{0}activeInHierarchy: {2},\n" +
								"{0}activeSelf: {3},\n" +
								"{0}isStatic:{4},\n" +
								"{0}layer: {5},\n" +
								"{0}tag: \"{6}\",\n" +
								"{0}transform: {7}\n" +
								"{0}Components: [\n" +
								"{0}{8}\n" +
								"{0}]",
									Indentation(aIndentLevel),
									((UnityEngine.Object)aGmObj).PartialDescription(aIndentLevel),
									aGmObj.activeInHierarchy,
									aGmObj.activeSelf,
									aGmObj.isStatic,
									aGmObj.layer,
									aGmObj.tag,
									aGmObj.transform.FullDescription(aIndentLevel),
									Indentation(1) + String.Join(",\n" + Indentation(aIndentLevel + 1), lComponentStrings));
		}

		public static string FullDescription(this UnityEngine.Component aCmp, int aIndentLevel = 0)
		{
			if (aCmp == null) { return String.Format("{{({0}) null}}", typeof(UnityEngine.Component)); }
			return String.Format("{{\n{1}\n{0}}}", Indentation(aIndentLevel), PartialDescription(aCmp, aIndentLevel + 1));
		}
		private static string PartialDescription(this UnityEngine.Component aCmp, int aIndentLevel = 0)
		{
			if (aCmp == null) { return String.Format("({0}) null", typeof(UnityEngine.Component)); }
			// The cast makes the compiler pick the Object overload. Without it, this call would
			// resolve to this same method and recurse forever.
			return ((UnityEngine.Object)aCmp).PartialDescription(aIndentLevel);
		}

		public static string FullDescription(this UnityEngine.Transform aTrn, int aIndentLevel = 0)
		{
			if (aTrn == null) { return String.Format("{{({0}) null}}", typeof(UnityEngine.Transform)); }
			return String.Format("{{\n{1}\n{0}}}", Indentation(aIndentLevel), PartialDescription(aTrn, aIndentLevel + 1));
		}
		private static string PartialDescription(this UnityEngine.Transform aTrn, int aIndentLevel = 0)
		{
			if (aTrn == null) { return String.Format("({0}) null", typeof(UnityEngine.Transform)); }
			string[] lChildren = new string[aTrn.childCount];
			// Each child is described as a full game object, which again describes its transform
			// and children, so the recursion depth equals the hierarchy depth.
			for (int i = 0; i < lChildren.Length; i++) { lChildren[i] = aTrn.GetChild(i).gameObject.FullDescription(aIndentLevel + 1); }
			// Children are passed as argument 2 but printed last, after the position, rotation and
			// scale lines.
			return String.Format("{1},\n" +
								"{0}localPosition: {3}; position: {4}\n" +
								"{0}localEulerAngles: {5}; eulerAngles: {6}\n" +
								"{0}localScale: {7}; lossyScale: {8}\n" +
								"{0}Children: [\n" +
								"{0}{2}\n" +
								"{0}]",
									Indentation(aIndentLevel),
									((UnityEngine.Component)aTrn).PartialDescription(aIndentLevel),
									Indentation(1) + String.Join(",\n" + Indentation(aIndentLevel + 1), lChildren),
									aTrn.localPosition,
									aTrn.position,
									aTrn.localEulerAngles,
									aTrn.eulerAngles,
									aTrn.localScale,
									aTrn.lossyScale);
		}


		/// <summary>
		/// Returns a string of tabs for the given indentation level.
		/// </summary>
		private static string Indentation(int aLevel) { return new string('\t', aLevel); }

		/**
		 * Wrapper for Object.Destroy which checks if it's runinng playmode or not and uses
		 * UnityEngine.Object.DestroyImmediate or UnityEngine.Object.Destroy in either condition.
		 */
		public static void Destroy(this UnityEngine.Object aObject)
		{
			// Deferred Destroy cannot be used in edit mode, so DestroyImmediate is used there. In
			// play mode, Destroy removes the object at the end of the frame.
			if (!Application.isPlaying) UnityEngine.Object.DestroyImmediate(aObject);
			else UnityEngine.Object.Destroy(aObject);
		}
	}



}
