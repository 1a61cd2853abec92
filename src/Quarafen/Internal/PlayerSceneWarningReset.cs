using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

namespace Quarafen.Internal {
    [ExecuteInEditMode]
    public class PlayerSceneWarningReset : MonoBehaviour {
        void Awake() {
            Destroy(this);
        }
    }
}
