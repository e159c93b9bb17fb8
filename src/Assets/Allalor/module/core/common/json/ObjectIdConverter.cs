/*
 * Converts ObjectId values to and from a JSON object with three integer members, reading and
 * writing the _inc, _machine and _time fields by name. CreateInstance supplies the starting value,
 * and DoDeserialize then overwrites all three fields.
 */
namespace allalor.common.json 
{
	using System;
	using System.Collections.Generic;
	using org.bson.types;
	using FullSerializer;

	public class ObjectIdConverter : fsDirectConverter<ObjectId>  {
		
		private const string IncrementField = "_inc";
		
		private const string MachineIdField = "_machine";
		
		private const string TimeField	= "_time";

		protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref ObjectId instance)
		{
			fsResult result = fsResult.Success;
			// Each member is read even if an earlier one failed, and the results are merged into
			// one fsResult.
			result += DeserializeMember<int>(data, IncrementField, out instance._inc);
			result += DeserializeMember<int>(data, MachineIdField, out instance._machine);
			result += DeserializeMember<int>(data, TimeField, out instance._time);
			return result;
		}
		
		protected override fsResult DoSerialize (ObjectId objId, Dictionary<string, fsData> serialized)
		{
			fsResult result = fsResult.Success;
			result += SerializeMember<int>(serialized, IncrementField, objId._inc);
			result += SerializeMember<int>(serialized, MachineIdField, objId._machine);
			result += SerializeMember<int>(serialized, TimeField, objId._time);
			return result;
		}	
		
		/// <summary>
		/// The generated value is only a starting instance; deserialization replaces its fields.
		/// </summary>
		public override object CreateInstance(fsData data, Type storageType) {
			return ObjectId.GenerateNewId();
		}
	}
}
