// Stands in for Unity's UnityEngine.ISerializationCallbackReceiver: called around serialization
// (JsonUtility, Resources data) as Unity does.
namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
