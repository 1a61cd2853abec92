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
            var adManager = FindObjectOfType<AdManager>();
            if (adManager) {
                foreach (Transform child in adManager.gameObject.transform) {
                    child.gameObject.hideFlags = HideFlags.HideInHierarchy;
                }
                adManager.gameObject.SetActive(false);
                adManager.gameObject.SetActive(true);
            }
        }
    }
}
