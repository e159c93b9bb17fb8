// Stand-in internals: reads a prefab or ScriptableObject asset file (JSON, see DESIGN.md) into engine objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace UnityStubs
{
	internal static class PrefabLoader
	{
		private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		private class Context
		{
			public GameObject Root;
			public string Path;
			public readonly List<Action> Pending = new List<Action>();
		}

		internal static GameObject LoadPrefab(string file, string resourcePath)
		{
			JObject json = JObject.Parse(File.ReadAllText(file));
			Context ctx = new Context { Path = resourcePath };
			List<KeyValuePair<Component, JObject>> fields = new List<KeyValuePair<Component, JObject>>();
			ctx.Root = Build(json, null, fields, ctx);
			foreach (KeyValuePair<Component, JObject> f in fields) Apply(f.Key, f.Value, ctx);
			foreach (KeyValuePair<Component, JObject> f in fields)
				if (f.Key is ISerializationCallbackReceiver) ((ISerializationCallbackReceiver)f.Key).OnAfterDeserialize();
			return ctx.Root;
		}

		internal static UnityEngine.Object LoadScriptableObject(string file, string resourcePath)
		{
			JObject json = JObject.Parse(File.ReadAllText(file));
			string typeName = (string)json["type"];
			Type type = TypeFinder.Find(typeName, typeof(UnityEngine.Object));
			if (type == null) { Debug.LogError("Unknown asset type " + typeName + " in " + file); return null; }
			UnityEngine.Object so = (UnityEngine.Object)Cloner.CreateInstance(type);
			so.name = System.IO.Path.GetFileName(resourcePath);
			Apply(so, json, new Context { Path = resourcePath });
			if (so is ISerializationCallbackReceiver) ((ISerializationCallbackReceiver)so).OnAfterDeserialize();
			Messages.Invoke(so, "Awake", null, false);
			Messages.Invoke(so, "OnEnable", null, false);
			return so;
		}

		private static GameObject Build(JObject json, Transform parent, List<KeyValuePair<Component, JObject>> fields, Context ctx)
		{
			GameObject go = new GameObject((string)json["name"] ?? "GameObject", true);
			if (json["active"] != null) go.m_ActiveSelf = (bool)json["active"];
			if (json["layer"] != null) go.layer = (int)json["layer"];
			if (json["tag"] != null) go.tag = (string)json["tag"];
			if (parent != null) { go.transform.m_Parent = parent; parent.m_Children.Add(go.transform); }
			foreach (JObject c in (json["components"] as JArray ?? new JArray()).OfType<JObject>())
			{
				string typeName = (string)c["type"];
				Type type = TypeFinder.Find(typeName, typeof(Component));
				if (type == null) { Debug.LogError("Unknown component " + typeName + " in prefab " + ctx.Path); continue; }
				Component comp;
				if (typeof(Transform).IsAssignableFrom(type))
				{
					if (type != go.transform.GetType()) go.ReplaceTransform((Transform)Cloner.CreateInstance(type));
					comp = go.transform;
				}
				else
				{
					comp = go.GetComponent(type);
					if (comp == null || comp.GetType() != type)
					{
						foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
							foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
								if (t != null && !typeof(Transform).IsAssignableFrom(t) && go.GetComponent(t) == null) go.AddComponentInternal((Component)Cloner.CreateInstance(t), false);
						comp = go.AddComponentInternal((Component)Cloner.CreateInstance(type), false);
					}
				}
				if (c["enabled"] != null && comp is Behaviour) ((Behaviour)comp).m_Enabled = (bool)c["enabled"];
				fields.Add(new KeyValuePair<Component, JObject>(comp, c));
			}
			foreach (JObject child in (json["children"] as JArray ?? new JArray()).OfType<JObject>()) Build(child, go.transform, fields, ctx);
			return go;
		}

		private static void Apply(object target, JObject json, Context ctx)
		{
			foreach (JProperty p in json.Properties())
			{
				if ((p.Name == "type" && target is UnityEngine.Object) || p.Name == "enabled") continue;
				if (!SetMember(target, p.Name, p.Value, ctx))
					Debug.LogWarning("No field " + p.Name + " on " + target.GetType().Name + " in " + ctx.Path);
			}
		}

		private static bool SetMember(object target, string name, JToken value, Context ctx)
		{
			for (Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				// Any instance field matches, private ones without SerializeField included, and so
				// does any writable property, searched from the most derived type up. Unity's
				// serializer fills only public or SerializeField fields and never properties.
				FieldInfo f = t.GetField(name, Members);
				if (f != null && !f.IsStatic) { f.SetValue(target, Convert(value, f.FieldType, ctx)); return true; }
				PropertyInfo prop = t.GetProperty(name, Members);
				if (prop != null && prop.CanWrite) { prop.SetValue(target, Convert(value, prop.PropertyType, ctx)); return true; }
			}
			return false;
		}

		private static object Convert(JToken token, Type type, Context ctx)
		{
			if (token == null || token.Type == JTokenType.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (typeof(UnityEngine.Object).IsAssignableFrom(type)) return Reference((string)token, type, ctx);
			if (type.IsArray)
			{
				JArray arr = (JArray)token;
				Array a = Array.CreateInstance(type.GetElementType(), arr.Count);
				for (int i = 0; i < arr.Count; i++) a.SetValue(Convert(arr[i], type.GetElementType(), ctx), i);
				return a;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (JToken e in (JArray)token) list.Add(Convert(e, type.GetGenericArguments()[0], ctx));
				return list;
			}
			// Dictionaries are read from a JSON object, with each key converted from its property
			// name. For example, {"3": "a"} for a Dictionary<int,string> gives the key 3 mapped to
			// "a". Unity's serializer does not serialize dictionaries.
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>) && token is JObject)
			{
				IDictionary dict = (IDictionary)Activator.CreateInstance(type);
				Type[] args = type.GetGenericArguments();
				foreach (JProperty p in ((JObject)token).Properties())
					dict[Convert(new JValue(p.Name), args[0], ctx)] = Convert(p.Value, args[1], ctx);
				return dict;
			}
			if (type.IsEnum)
			{
				if (token.Type == JTokenType.String) return Enum.Parse(type, (string)token, true);
				return Enum.ToObject(type, (long)token);
			}
			if (token is JArray && type.IsValueType && type.Namespace == "UnityEngine")
			{
				object boxed = Activator.CreateInstance(type);
				FieldInfo[] fs = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
				JArray arr = (JArray)token;
				for (int i = 0; i < arr.Count && i < fs.Length; i++) fs[i].SetValue(boxed, arr[i].ToObject(fs[i].FieldType));
				return boxed;
			}
			if (token is JObject && !type.IsPrimitive && type != typeof(string))
			{
				object obj = Cloner.CreateInstance(type);
				Apply(obj, (JObject)token, ctx);
				return obj;
			}
			return token.ToObject(type);
		}

		private static UnityEngine.Object Reference(string value, Type type, Context ctx)
		{
			if (string.IsNullOrEmpty(value)) return null;
			if (value.StartsWith("/") && ctx.Root != null)
			{
				Transform t = value == "/" ? ctx.Root.transform : ctx.Root.transform.Find(value.Substring(1));
				if (t == null) { Debug.LogError("No object " + value + " in prefab " + ctx.Path); return null; }
				if (type == typeof(GameObject) || type == typeof(UnityEngine.Object)) return t.gameObject;
				return t.gameObject.GetComponent(type);
			}
			UnityEngine.Object asset = Resources.Load(value, type);
			if (asset == null) Debug.LogWarning("Missing asset " + value + " (" + type.Name + ") for prefab " + ctx.Path);
			return asset;
		}
	}
}
