// Replacement for the FullSerializer library: the converter bases (fsBaseConverter, fsDirectConverter, fsDirectConverter<T>) the game's converters derive from.
using System;
using System.Collections.Generic;

namespace FullSerializer
{
	public abstract class fsBaseConverter
	{
		internal fsSerializer Serializer;

		public virtual object CreateInstance(fsData data, Type storageType)
		{
			return fsMapper.CreateInstance(storageType);
		}
	}

	public abstract class fsDirectConverter : fsBaseConverter
	{
	}

	public abstract class fsDirectConverter<TModel> : fsDirectConverter
	{
		protected abstract fsResult DoSerialize(TModel model, Dictionary<string, fsData> serialized);

		protected abstract fsResult DoDeserialize(Dictionary<string, fsData> data, ref TModel model);

		protected fsResult SerializeMember<TMember>(Dictionary<string, fsData> data, string name, TMember value)
		{
			fsData member;
			fsResult result = GetSerializer().TrySerialize(value, out member);
			if (!result.Failed)
			{
				data[name] = member;
			}
			return result;
		}

		protected fsResult DeserializeMember<TMember>(Dictionary<string, fsData> data, string name, out TMember value)
		{
			value = default(TMember);
			fsData member;
			if (!data.TryGetValue(name, out member))
			{
				return fsResult.Fail("Unable to find member \"" + name + "\"");
			}
			return GetSerializer().TryDeserialize(member, ref value);
		}

		/// <summary>
		/// In the library, the serializer that runs a converter sets Serializer; here an unset
		/// field is filled with a new fsSerializer on first use.
		/// </summary>
		private fsSerializer GetSerializer()
		{
			if (Serializer == null)
			{
				Serializer = new fsSerializer();
			}
			return Serializer;
		}
	}
}
