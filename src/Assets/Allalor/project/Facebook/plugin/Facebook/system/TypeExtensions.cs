namespace System
{
	using System.Collections.Generic;
	using System.Reflection;

	/// <summary>
	/// Declared in namespace System, so these extensions are visible wherever System is imported,
	/// with no extra using directive.
	/// </summary>
	public static class TypeExtensions
	{
		/// <summary>
		/// Search for the public fields with the attribute type T of the current System.Type.
		/// </summary>
		/// <typeparam name="T">Type constrained to an attribute.</typeparam>
		/// <param name="type">Inherit type.</param>
		/// <returns>Return an array with all the public fields containing the T attribute specified.</returns>
		public static FieldInfo[] GetFields<T>(this Type type) where T : Attribute
		{
			// Instance and Public are both required; reflection returns nothing unless the flags
			// name Instance or Static and Public or NonPublic.
			return type.GetFields(typeof(T), BindingFlags.Instance | BindingFlags.Public);
		}

		/// <summary>
		/// Search for the specified fields that have the specified attribute of the current System.Type, using the specified binding constraints.
		/// </summary>
		/// <typeparam name="T">Type constrained to an attribute.</typeparam>
		/// <param name="type">Inherit type.</param>
		/// <param name="bindingAttr">The binding attribute.</param>
		/// <returns>Return an array with all the public fields containing the T attribute specified.</returns>
		public static FieldInfo[] GetFields<T> (this Type type, BindingFlags bindingAttr) where T : Attribute
		{
			// The caller's flags go through unchanged; without Instance or Static and Public or
			// NonPublic the result is always empty.
			return type.GetFields(typeof(T), bindingAttr);
		}

		/// <summary>
		/// Search for the public fields with the attribute type T of the current System.Type.
		/// </summary>
		/// <param name="type">Inherit type.</param>
		/// <param name="attributeType">Type that inherits from the Attribute class.</param>
		/// <returns>Return an array with all the public fields containing the T attribute specified.</returns>
		public static FieldInfo[] GetFields (this Type type, Type attributeType)
		{
			// Non-generic form for attribute types known only at run time, with the same public
			// instance default.
			return type.GetFields(attributeType, BindingFlags.Instance | BindingFlags.Public);
		}

		/// <summary>
		/// Search for the specified fields that have the specified attribute of the current System.Type, using the specified binding constraints.
		/// </summary>
		/// <param name="type">Inherit type.</param>
		/// <param name="attributeType">Type that inherits from the Attribute class.</param>
		/// <param name="bindingAttr">The binding attribute.</param>
		/// <returns>Return an array with all the public fields containing the T attribute specified.</returns>
		public static FieldInfo[] GetFields (this Type type, Type attributeType, BindingFlags bindingAttr)
		{
			// Arguments are checked before any reflection, so a null surfaces as
			// ArgumentNullException naming the parameter.
			if (type == null)
				throw new ArgumentNullException ("type");
			if (attributeType == null)
				throw new ArgumentNullException ("attributeType");
			// Checking here makes a non-attribute type fail even when the type has no fields and
			// IsDefined is never reached.
			if (!typeof(Attribute).IsAssignableFrom(attributeType))
				throw new ArgumentException ("The 'attributeType' parameter must derived from 'System.Attribute'.");	

			// An empty array when nothing matches the flags, which gives an empty result below.
			FieldInfo[] fields = type.GetFields(bindingAttr);

			// Cast and look for attributes
			List<FieldInfo> fieldList = new List<FieldInfo> (fields);
			// A field is kept when attributeType or any subclass of it is applied to the field.
			fieldList = fieldList.FindAll ( fi => Attribute.IsDefined (fi, attributeType) ); 

			// A new array is always returned, so callers may modify it without affecting later
			// calls.
			fields = fieldList.ToArray ();

			return fields;
		}

		/// <summary>
		/// Search for the public properties with the attribute type T of the current System.Type.
		/// </summary>
		/// <typeparam name="T">Type constrained to an attribute.</typeparam>
		/// <param name="type">Inherit type.</param>
		/// <returns>Return an array with all the public <see cref="System.Reflection.PropertyInfo"/> containing the T attribute specified.</returns>
		public static PropertyInfo[] GetProperties<T>(this Type type) where T : Attribute
		{
			// Same public instance default as GetFields; static properties are not searched by
			// this overload.
			return type.GetProperties(typeof(T), BindingFlags.Instance | BindingFlags.Public);
		}

		/// <summary>
		/// Search for the specified properties that have the specified attribute of the current System.Type, using the specified binding constraints.
		/// </summary>
		/// <typeparam name="T">Type constrained to an attribute.</typeparam>
		/// <param name="type">Inherit type.</param>
		/// <param name="bindingAttr">The binding attribute.</param>
		/// <returns>Return an array with all the public <see cref="System.Reflection.PropertyInfo"/> containing the T attribute specified.</returns>
		public static PropertyInfo[] GetProperties<T> (this Type type, BindingFlags bindingAttr) where T : Attribute
		{
			return type.GetProperties(typeof(T), bindingAttr);
		}

		/// <summary>
		/// Search for the public properties with the attribute type T of the current System.Type.
		/// </summary>
		/// <param name="type">Inherit type.</param>
		/// <param name="propertyType">Type that inherits from the Attribute class.</param>
		/// <returns>Return an array with all the public <see cref="System.Reflection.PropertyInfo"/> containing the T attribute specified.</returns>
		public static PropertyInfo[] GetProperties(this Type type, Type propertyType)
		{
			// Despite its name, propertyType is the attribute type to look for and is validated as
			// one.
			return type.GetProperties(propertyType, BindingFlags.Instance | BindingFlags.Public);
		}

		/// <summary>
		/// Search for the specified properties that have the specified attribute of the current System.Type, using the specified binding constraints.
		/// </summary>
		/// <param name="type">Inherit type.</param>
		/// <param name="attributeType">Type that inherits from the Attribute class.</param>
		/// <param name="bindingAttr">The binding attribute.</param>
		/// <returns>Return an array with all the public <see cref="System.Reflection.PropertyInfo"/> containing the T attribute specified.</returns>
		public static PropertyInfo[] GetProperties (this Type type, Type attributeType, BindingFlags bindingAttr)
		{
			if (type == null)
				throw new ArgumentNullException ("type");
			if (attributeType == null)
				throw new ArgumentNullException ("attributeType");
			if (!typeof(Attribute).IsAssignableFrom(attributeType))
				throw new ArgumentException ("The 'attributeType' parameter must derived from 'System.Attribute'.");		

			// Public indexers are included and filtered by attribute like any other property.
			PropertyInfo[] properties = type.GetProperties(bindingAttr);

			// Cast and look for attributes
			List<PropertyInfo> propertyList = new List<PropertyInfo> (properties);
			propertyList = propertyList.FindAll( pi => Attribute.IsDefined (pi, attributeType) ); 
			
			properties = propertyList.ToArray ();

			return properties;	
		}

		/// <summary>
		/// Search for the public members with the attribute type T of the current System.Type.
		/// </summary>
		/// <typeparam name="T">Type constrained to an attribute.</typeparam>
		/// <param name="type">Inherit type.</param>
		/// <returns>Return an array with all the public <see cref="System.Reflection.MemberInfo"/> containing the T attribute specified.</returns>
		public static MemberInfo[] GetMembers<T>(this Type type) where T : Attribute
		{
			// Every member kind is searched, not only fields and properties.
			return type.GetMembers(typeof(T), BindingFlags.Instance | BindingFlags.Public);
		}

		/// <summary>
		/// Search for the specified members that have the specified attribute of the current System.Type, using the specified binding constraints.
		/// </summary>
		/// <typeparam name="T">Type constrained to an attribute.</typeparam>
		/// <param name="type">Inherit type.</param>
		/// <param name="bindingAttr">The binding attribute.</param>
		/// <returns>Return an array with all the public <see cref="System.Reflection.MemberInfo"/> containing the T attribute specified.</returns>
		public static MemberInfo[] GetMembers<T> (this Type type, BindingFlags bindingAttr) where T : Attribute
		{
			return type.GetMembers(typeof(T), bindingAttr);
		}
		
		/// <summary>
		/// Search for the public members with the attribute type T of the current System.Type.
		/// </summary>
		/// <param name="type">Inherit type.</param>
		/// <param name="attributeType">Type that inherits from the Attribute class.</param>
		/// <returns>Return an array with all the public <see cref="System.Reflection.MemberInfo"/> containing the T attribute specified.</returns>
		public static MemberInfo[] GetMembers(this Type type, Type attributeType)
		{
			return type.GetMembers(attributeType, BindingFlags.Instance | BindingFlags.Public);
		}

		/// <summary>
		/// Search for the specified members that have the specified attribute of the current System.Type, using the specified binding constraints.
		/// </summary>
		/// <param name="type">Inherit type.</param>
		/// <param name="attributeType">Type that inherits from the Attribute class.</param>
		/// <param name="bindingAttr">The binding attribute.</param>
		/// <returns>Return an array with all the public <see cref="System.Reflection.MemberInfo"/> containing the T attribute specified.</returns>
		public static MemberInfo[] GetMembers (this Type type, Type attributeType, BindingFlags bindingAttr)
		{
			if (type == null)
				throw new ArgumentNullException ("type");
			if (attributeType == null)
				throw new ArgumentNullException ("attributeType");
			// The same upfront check as GetFields, so an invalid attribute type fails even for a
			// type with no members.
			if (!typeof(Attribute).IsAssignableFrom(attributeType))
				throw new ArgumentException ("The 'attributeType' parameter must derived from 'System.Attribute'.");			

			// Methods, constructors and events come back here too, so the result may mix member
			// kinds and callers must check MemberType.
			MemberInfo[] members = type.GetMembers(bindingAttr);

			List<MemberInfo> memberList = new List<MemberInfo> (members);
			// A member is kept when attributeType or a subclass of it is applied.
			memberList = memberList.FindAll( mi => Attribute.IsDefined (mi, attributeType) ); 

			members = memberList.ToArray ();
		
			return members;	
		}
	}
}
