/*
 * Gives one component per type through Instance, found in the scene on first use and cached.
 * MasterSingleton keeps the found instance across scene loads and destroys the whole GameObject of
 * any other copy that calls InitializeBase.
 */
using UnityEngine;

namespace Quarafen.Internal
{
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        protected static T _instance;

        public static T Instance {
            get {
                // Unity's == treats a destroyed object as null, so a destroyed instance triggers a
                // new search.
                if(_instance == null) {
                    _instance = (T) FindObjectOfType(typeof(T));
                }
                return _instance;
            }
        }
    }

    public abstract class MasterSingleton<T> : Singleton<T> where T : MonoBehaviour
    {
        protected void InitializeBase() {
            if(Instance != this) {
                Destroy(this.gameObject);
                return;
            }
            
            if(_instance == null) {
                _instance = (T) FindObjectOfType(typeof(T));
            }
            
            DontDestroyOnLoad(this.gameObject);
            
            Initialize();
        }

        protected virtual void Initialize() {
        }
    }

    public abstract class DependentSingleton<T> : Singleton<T> where T : MonoBehaviour {
    }
}
