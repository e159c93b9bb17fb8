// Stands in for UnityEngine.ISerializationCallbackReceiver (Unity's serialization callbacks interface).
namespace UnityEngine
{
	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}
}
