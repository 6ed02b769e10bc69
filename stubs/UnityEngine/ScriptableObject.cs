// Stand-in for UnityEngine.ScriptableObject (Unity engine): data asset base class.
namespace UnityEngine {
    public class ScriptableObject : Object {
    }
}
