/*
 * Deep-copies an object graph by reflection. CloneImpl dispatches on the runtime type: value types
 * and strings are returned as they are, one-dimensional arrays, lists and dictionaries are rebuilt
 * element by element, and other objects get a new instance whose selected fields and properties
 * are cloned recursively. A per-thread map from each source object to its clone, used only for
 * plain objects, makes repeated references share one clone and lets cycles end. Any other
 * enumerable type is rejected with an exception.
 */
namespace allalor.common.objectutils
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Reflection;
	using System.Runtime.CompilerServices;
	
	/// <summary>
	/// Utility class capable of cloning an object graph.
	/// He will go through all the fields of the given object and perform
	/// a deep clone.
	/// </summary>
	public static class Cloner
	{	
		/// <summary>
		/// Thread-static, so clones running on different threads each use their own map.
		/// </summary>
		[ThreadStatic]
		private static Dictionary<object, object> visited;

		/// <summary>
		/// By default only public instance members are copied; other fields keep the values set by
		/// the clone's constructor.
		/// </summary>
		public static T Clone<T>(T obj) where T : class
		{
			var result = (T) CloneRoot(obj, BindingFlags.Instance | BindingFlags.Public);
			return result;
		}

		public static T Clone<T>(T obj, BindingFlags bindingAttr) where T : class
		{
			var result = (T) CloneRoot(obj, bindingAttr);
			return result;
		}

		#region Private helper methods
		
		/// <summary>
		/// Matches keys by reference, so two distinct objects whose Equals says they are equal
		/// still get separate clones, and an overridden GetHashCode cannot break cycle detection.
		/// </summary>
		private sealed class ReferenceComparer : IEqualityComparer<object>
		{
			bool IEqualityComparer<object>.Equals(object x, object y) { return ReferenceEquals(x, y); }
			public int GetHashCode(object obj) { return RuntimeHelpers.GetHashCode(obj); }
		}

		private static object CloneRoot(object obj, BindingFlags bindingAttr)
		{
			// The previous map is restored in finally, so a Clone call made during another clone,
			// for example from a property getter, does not wipe the outer map.
			var previous = visited;
			visited = new Dictionary<object, object>(new ReferenceComparer());
			try
			{
				return CloneImpl(obj, bindingAttr);
			}
			finally
			{
				visited = previous;
			}
		}
		
		private static object CloneImpl(object obj, BindingFlags bindingAttr)
		{
			if (obj == null)
				return null;
			
			object result = null;
			Type objType = obj.GetType();
			
			// Array must be tested before IList, because arrays also implement IList. Boxed
			// structs are returned as they are, so any reference they hold is shared with the
			// source.
			if (obj is ValueType || obj is string)
			{
				// Value types are clonned by value
				// (strings are immutable so we can do the same thing with it)
				result = obj;
			}
			else if (obj is Array)
			{
				// One dimensional array can be clonned easly
				result = CloneArray((Array) obj, bindingAttr);
			}
			else if (obj is IList)
			{
				// Duplicate the generic list
				result = CloneList((IList) obj, bindingAttr);
			}
			else if (obj is IDictionary)
			{
				// Clone all the key/value pairs
				result = CloneDictionary((IDictionary) obj, bindingAttr);
			}
			else if (obj is IEnumerable)
			{
				throw new NotImplementedException(string.Format("Collection Type={0} is not clonable yet. You can make a request to the R&D departement to support it.", objType));
			}
			else
			{
				// Reference type : 
				if (obj != null)
				{
					result = CloneObject(obj, bindingAttr);
				}
			}
			
			return result;
		}
		
		private static Array CloneArray(Array array, BindingFlags bindingAttr)
		{
			if (array.Rank != 1)
				throw new NotImplementedException("Multi-dimensional arrays are not supported at this time. You can make a request to the R&D departement to support it.");
			
			// The shallow Clone gives the right element type and length; every slot is then
			// replaced with a deep clone.
			var clone = (Array) array.Clone();
			
			for (var i = 0; i < array.Length; i++)
			{
				var arrayElement = array.GetValue(i);
				var clonedValue = CloneImpl(arrayElement, bindingAttr);
				clone.SetValue(clonedValue, i);
			}
			
			return clone;
		}
		
		private static IList CloneList(IList list, BindingFlags bindingAttr)
		{
			// Needs a constructor on the list type that takes an int, used here as the initial
			// capacity; the clone starts empty and is filled by Add.
			var clone = (IList) Activator.CreateInstance(list.GetType(), new object[]{list.Count});
			
			var size = list.Count;
			for (var i = 0; i < size; i++)
			{
				var listEntry = list[i];
				var listEntryClone = CloneImpl(listEntry, bindingAttr);
				clone.Add(listEntryClone);
			}
			
			// After copying, the clone must hold as many entries as the source, or an exception
			// with a dump of both lists is thrown.
			if (list.Count != clone.Count)
			{
				var exceptionMessage = string.Format("Cloning operation failed.\r\n" +
				                                     "Hint: An exeption here can only happen when running AOT compiled code, which meens you are currently testing an IOS or Console builds.\r\n" +
				                                     "This problem is easily fixed by adjusting the trampoline settings of the mono AOT compiler.\r\n" +
				                                     "Wiki: http://docs.example/pages/viewpage.action?pageId=55150116#Rulesformulti-plateformunitydevelopement(Pitfall)-ranoutoftrampolinesoftypeX.\r\n"+
				                                     "list={0}\r\n\r\n" +
				                                     "result={1}", allalor.common.utils.ListUtils.ListDump(list), allalor.common.utils.ListUtils.ListDump(clone));
				throw new InvalidOperationException(exceptionMessage);
			}
			
			return clone;
		}
		
		private static IDictionary CloneDictionary(IDictionary dictionary, BindingFlags bindingAttr)
		{
			// Reads the Comparer property and passes it to a constructor that takes a count and a
			// comparer, so the clone keeps rules such as case-insensitive keys.
			PropertyInfo comparerProperty = dictionary.GetType().GetProperty("Comparer");
			var comparer = comparerProperty.GetGetMethod().Invoke(dictionary, null);
			var clone = (IDictionary) Activator.CreateInstance(dictionary.GetType(), new object[] {dictionary.Count, comparer});
			
			clone.Clear();
			foreach (var key in dictionary.Keys)
			{
				var keyClone = CloneImpl(key, bindingAttr);
				var valueClone = CloneImpl(dictionary[key], bindingAttr);
				clone.Add(keyClone, valueClone);
			}
			
			return clone;
		}
		
		private static object CloneObject(object obj, BindingFlags bindingAttr)
		{
			object existingClone;
			// A.next = B and B.next = A: cloning A registers A', clones B into B', finds A in the
			// map for B.next, and reuses A'.
			if (visited.TryGetValue(obj, out existingClone))
				return existingClone;
			var objType = obj.GetType();
			// Passing true allows a non-public parameterless constructor; the constructor runs
			// before any field is copied.
			object objClone = Activator.CreateInstance(objType, true);
			// Registered before the members are copied, which is what lets a reference cycle back
			// to this object end.
			visited[obj] = objClone;
			
			// Clone the fields.
			FieldInfo[] fields = objType.GetFields(bindingAttr);
			foreach (FieldInfo field in fields) {
				// Fields for which IsTransient returns true keep the value set by the constructor.
				if (field.IsTransient())
					continue;

				object fieldValue = field.GetValue(obj);
				field.SetValue(objClone, CloneImpl(fieldValue, bindingAttr));
			}
			
			// Clone the properties
			PropertyInfo[] properties = objType.GetProperties(bindingAttr);
			foreach (PropertyInfo property in properties)
			{
				if (!property.CanWrite || !property.CanRead
					|| property.IsTransient()
					|| property.IsMultidimensional())
				{
					continue;
				}

				// Properties are copied after fields, so a setter that writes a field already
				// copied decides that field's final value.
				object value = property.GetGetMethod().Invoke(obj, null);
				property.SetValue(objClone, CloneImpl(value, bindingAttr), null);
			}
			
			return objClone;
		}

		#endregion
	}
}
