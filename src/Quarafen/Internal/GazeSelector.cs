/*
 * Casts a ray along this object's forward direction every frame and turns changes in the hit
 * object into OnLookAt and OnLookAway calls on any CtaButton it carries.
 */
using UnityEngine;

namespace Quarafen.Internal
{
	public class GazeSelector : MonoBehaviour {

		GameObject currentlySelectedGo = null;
		CtaButton currentlySelectedButton = null;

		void Update()
		{
			GameObject previouslySelectedGo = currentlySelectedGo;
			CtaButton previouslySelectedButton = currentlySelectedButton;

			RaycastHit hit;

			if (Physics.Raycast(transform.position, transform.forward, out hit)) {

				currentlySelectedGo = hit.collider.gameObject;

				if (currentlySelectedGo != previouslySelectedGo) {
					currentlySelectedButton = hit.collider.gameObject.GetComponent<CtaButton>();
					if (currentlySelectedButton != null) {
						currentlySelectedButton.OnLookAt();
					}
				}
			} else {

				currentlySelectedGo = null;
				currentlySelectedButton = null;
			}

			// Fires when the ray leaves an object, whether it now hits nothing or a different
			// object; staying on the same object sends nothing.
			if (previouslySelectedGo != null && previouslySelectedGo != currentlySelectedGo && previouslySelectedButton != null) {
				previouslySelectedButton.OnLookAway();
			}
		}
	}
}
