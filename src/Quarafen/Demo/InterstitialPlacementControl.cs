using Quarafen.Internal;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Quarafen.Demo
{
    /// <summary>
    /// Lets a scene script play the ad of the InterstitialPlacement on the same object.
    /// </summary>
    public class InterstitialPlacementControl : MonoBehaviour
    {
        public bool VideoIsReady
        {
            get { return GetComponent<InterstitialPlacement>().loadedAdUnit != null; }
        }

        /// <summary>
        /// The player scene returns to the scene that is active now.
        /// </summary>
        public void PlayVideo()
        {
            AdManager.Instance.TryLoadPlayerScene(GetComponent<InterstitialPlacement>(), SceneManager.GetActiveScene().name);
        }
    }
}

namespace Quarafen.Interface
{
}
