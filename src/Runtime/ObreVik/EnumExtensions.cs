/*
 * Extension methods on enums: GetAttribute looks up the field named after the value and reads its
 * attribute of type T, and ToEnum parses a string case-insensitively.
 */
using System;
using ObreVik.Reflection;

namespace ObreVik
{
	public static class EnumExtensions
	{
		public static T GetAttribute<T>(this Enum aEnumValue) where T : Attribute
		{
			Type type = aEnumValue.GetType();
			System.Reflection.FieldInfo fi = type.GetField(aEnumValue.ToString());

			return fi.GetCustomAttribute<T> (false);
		}

		public static T ToEnum<T>(this string value)
		{
			return (T) Enum.Parse(typeof(T), value, true);
		}
	}
}
