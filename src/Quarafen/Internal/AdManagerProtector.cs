using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

namespace Quarafen.Internal {
    // This class exists to make it harder for users to modify a given setting path.
    [ExecuteInEditMode]
    public class AdManagerProtector : MonoBehaviour {
        void Awake() {
            hideFlags = HideFlags.NotEditable;
            var pathTo = FindObjectOfType<AdManager>();
            if (pathTo) {
                foreach (Transform child in pathTo.gameObject.transform) {
                    child.gameObject.hideFlags = HideFlags.HideInHierarchy;
                }
                pathTo.gameObject.SetActive(false);
                pathTo.gameObject.SetActive(true);
            }
        }
    }
}
