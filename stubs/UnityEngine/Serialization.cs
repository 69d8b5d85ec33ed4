// Stand-in for the Unity engine (UnityEngine.dll): the callbacks a serialized object gets around Unity's
// serialization (JsonUtility and asset loading call them).
namespace UnityEngine
{
	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}
}
