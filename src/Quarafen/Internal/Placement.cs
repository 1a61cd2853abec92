/*
 * Base for scene components that carry a placement id for ad requests.
 */
using UnityEngine;

namespace Quarafen.Internal
{
    public abstract class Placement : MonoBehaviour {
        public string placementId;
    }
}
