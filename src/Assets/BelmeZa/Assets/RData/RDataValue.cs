using System;
using System.IO;
using OptimizedSerialization;
using UnityEngine;
using System.Runtime.Serialization;

namespace BelmeZa
{
	[Serializable]
	public class RDataValue : IOptzSerializable
	{
		public string name;
		public string path;
		public string type;

		[IgnoreDataMember]
		public int CurVersion
		{
			get { return 0; }
		}

		/// <summary>
		/// Defaults to an empty path and name, with GameObject's assembly-qualified type name.
		/// </summary>
		public RDataValue() : this(string.Empty, string.Empty, typeof(GameObject).AssemblyQualifiedName)
		{

		}

		public RDataValue(string aPath, string aName) : this(aPath, aName, typeof(GameObject).AssemblyQualifiedName)
		{
		}

		public RDataValue(string aPath, string aName, Type aType) : this(aPath, aName, aType.AssemblyQualifiedName)
		{
		}

		public RDataValue(string aPath, string aName, string aTypeName)
		{
			path = aPath;
			name = aName;
			type = CompleteDeclartionType(aTypeName);
		}

		/// <summary>
		/// Equality compares name, path and type. Two nulls are equal, and null never equals a
		/// non-null value.
		/// </summary>
		public static bool operator == (RDataValue a, RDataValue b)
		{
			if((object)a == null || (object)b == null)
			{
				return (object)a == (object)b;
			}

			return a.name == b.name && a.path == b.path && a.type == b.type;
		}

		public static bool operator != (RDataValue a, RDataValue b)
		{
			if((object)a == null || (object)b == null)
			{
				return (object)a != (object)b;
			}

			return a.name != b.name || a.path != b.path || a.type != b.type;
		}
		
		/// <summary>
		/// The dictionaries key on this. It agrees with GetHashCode, which hashes the three fields
		/// joined, so equal values hash equally.
		/// </summary>
		public override bool Equals(object aObject)
		{
			if (!(aObject is RDataValue))
			{
				return false;
			}
			return (this == ((RDataValue)aObject));
		}

		/// <summary>
		/// A value with an empty name counts as empty whatever its path and type.
		/// </summary>
		public static bool IsNullOrEmpty(RDataValue aRDataValue)
		{
			return (aRDataValue == (RDataValue) null) || string.IsNullOrEmpty(aRDataValue.name);
		}

		public override int GetHashCode()
		{
			return (name + path + type).GetHashCode();
		}

		public override string ToString()
		{
			return string.Format("[RData: path={0}, name={1}, type={2}]", path, name, type);
		}

		/// <summary>
		/// The type read here is stored as read. The iOS culture rewrite runs only in the
		/// constructors.
		/// </summary>
		public IOptzSerializable ReadBinary(BinaryReader aInput, int aVersion)
		{
			OptzSerializer<string>.Read(aInput, out path);
			OptzSerializer<string>.Read(aInput, out name);
			OptzSerializer<string>.Read(aInput, out type);
			return this;
		}

		public void WriteBinary(BinaryWriter aOutput)
		{
			OptzSerializer<string>.Write(aOutput, path);
			OptzSerializer<string>.Write(aOutput, name);
			OptzSerializer<string>.Write(aOutput, type);
		}

		private string CompleteDeclartionType(string aTypeValue)
		{
			// Type name can someday not be complete due to previous behaviors.
			// We have to complete assemblyName if needed.
			var lTypeName = aTypeValue;

			// But there is a nasty typename issue on iOS build, Culture is empty instead of being neutral.
			// If we set the Culture at 'neutral' on Editor then, we won't be able to retrieve the PrefabMaster.
			// It seems that we have to set it at empty on Editor and neutral when game is playing...
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				// For example, "Culture=, PublicKeyToken=null" becomes "Culture=neutral,
				// PublicKeyToken=null". Equality and hashing then use the rewritten name.
				if (lTypeName.Contains ("Culture=,"))
				{
					lTypeName = lTypeName.Replace ("Culture=,", "Culture=neutral,");
				}
			}
			return lTypeName;
		}
	}
}
