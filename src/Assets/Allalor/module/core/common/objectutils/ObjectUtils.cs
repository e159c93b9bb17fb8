namespace allalor.common.objectutils
{
	using System;
	using System.Collections.Generic;
	using System.Reflection;
	using AllalorAMFSerializer;
	
	/// <summary>
	/// Collection of useful methods related to object manipulation like
	///  - Copying members value from one object instance to another
	/// </summary>
	public static class ObjectUtils
	{
		/// <summary>
		/// Serializes an object graph to AMF3. It is represented as a byte array.
		/// This does not mean the array is using the AMF3 encoding, the object is put into a byte array after being serialized.
		/// The byte array returned can be deserialized back into an object graph.
		/// </summary>
		/// <returns>The serialized byte array.</returns>
		/// <param name="toSerialize">The object to serialize.</param>
		public static byte[] SerializeObjectToAMF3(object toSerialize) {
			return AMF3.serialize(toSerialize);
		}
		
		/// <summary>
		/// Deserializes AMF3-encoded data back into an object graph.
		/// </summary>
		/// <param name="amf3Data">AMF3-encoded data.</param>
		public static object DeserializeFromAMF3(byte[] amf3Data) {
			return AMF3.deserialize(amf3Data);
		}

		/// <summary>
		/// Deserializes AMF3-encoded data back into an object graph.
		/// </summary>
		/// <param name="amf3Data">AMF3-encoded data.</param>
		public static T DeserializeFromAMF3<T>(byte[] amf3Data) {
			// The cast throws InvalidCastException when the decoded graph is not a T.
			return (T) DeserializeFromAMF3(amf3Data);
		}

		/// <summary>
		/// Copies the member value from the source object to the destination object.
		/// Since there is no garantee regarding the underlying type implementation of each object,
		/// this method should only be used when each objects do not implement the interface or do not extend the class.
		/// 
		/// Both object can be of different type, but member names should be the same in order for the copy
		/// to succeed. All plublic members will be copied.
		/// </summary>
		/// <param name="from">From.</param>
		/// <param name="to">To.</param>
		public static void CopyMembersValue(object from, object to)
		{
			if (from == null)
				throw new ArgumentNullException("from");
			if (to == null)
				throw new ArgumentNullException("to");
			
			// All values are read before any is written, so the copy also works when from and to
			// are the same instance.
			var valueByName = new Dictionary<string, object>();
			
			Type fromType = from.GetType();
			Type toType = to.GetType();
			
			// Only fields and properties are used; methods, events and other members are ignored
			// by the branches below.
			MemberInfo[] fromMembers = fromType.GetMembers(BindingFlags.Instance | BindingFlags.Public);
			foreach (MemberInfo member in fromMembers)
			{
				// Temporary value is required since value types are copied by copy
				if (member.MemberType == MemberTypes.Field)
				{
					var field = (FieldInfo) member;
					var fieldValue = field.GetValue(from);
					
					// Add throws ArgumentException if two members report the same name.
					valueByName.Add(field.Name, fieldValue);
				}
				else if (member.MemberType == MemberTypes.Property)
				{
					var property = (PropertyInfo) member;
					// Write-only properties have no getter and are left out.
					if (property.CanRead)
					{
						var propertyValue = property.GetGetMethod().Invoke(from, null);
						
						valueByName.Add(property.Name, propertyValue);
					}
				}
			}
			
			// No binding flags here, so public static members of the target also match by name and
			// get set.
			foreach (MemberInfo member in toType.GetMembers())
			{
				var memberName = member.Name;
				if (valueByName.ContainsKey(memberName))
				{
					object value = valueByName[memberName];

					if (member.MemberType == MemberTypes.Field)
					{
						var field = (FieldInfo) member;
						// Only names are matched, not types; SetValue throws when the value cannot
						// be assigned to the member type.
						field.SetValue(to, value);
					}
					else if (member.MemberType == MemberTypes.Property)
					{
						var property = (PropertyInfo) member;
						if (property.CanWrite)
						{
							// Read-only target properties are skipped silently, leaving their
							// current value.
							property.SetValue(to, value, null);
						}
					}
				}
			}
		}
	}
}
