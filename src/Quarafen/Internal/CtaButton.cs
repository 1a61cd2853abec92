/*
 * Runs a call-to-action button that fires when gazed at long enough. OnLookAt starts a timer, and
 * while it runs Update slides the fill texture's horizontal offset toward 0.5. After 1.5 seconds
 * Activate reports the click, sends VAST click tracking for VAST ads, sends a notification and
 * hides the button. OnLookAway cancels the timer and resets the fill.
 */
using Quarafen.Internal.Ads;
using UnityEngine;

namespace Quarafen.Internal
{
	public class CtaButton : MonoBehaviour {

		public InterstitialAdUnit AdUnit { get;set; }
		public MeshRenderer fillRenderer;

		private const float FILL_OFFSET_MAX = 0.5f;
		private const float ACTIVATION_WAIT = 1.5f;

		private float activationTimer = 0f;
		private bool activationInProgress = false;

		// Use this for initialization
		void Start () {
			fillRenderer.material.mainTextureOffset = Vector2.zero;
		}

		void Update()
		{
			if (activationInProgress) {
				activationTimer += Time.deltaTime;

				// The offset grows linearly with held time: at 0.75 s it is 0.75 / 1.5 * 0.5 =
				// 0.25, and it reaches 0.5 at activation.
				fillRenderer.material.mainTextureOffset = new Vector2(activationTimer / ACTIVATION_WAIT * FILL_OFFSET_MAX, fillRenderer.material.mainTextureOffset.y);

				if (activationTimer >= ACTIVATION_WAIT) {
					activationInProgress = false;
					Activate();
				}
			}
		}

		public void OnLookAt()
		{
			activationTimer = 0f;
			activationInProgress = true;
		}

		public void OnLookAway()
		{
			activationInProgress = false;
			fillRenderer.material.mainTextureOffset = Vector2.zero;
		}

		void Activate()
		{
            RemoteConnectionManager.SubmitRemoteEvent(new CallToActionEvent(this.AdUnit.info));

            if (this.AdUnit.info.isVast) {
                RemoteConnectionManager.SubmitVastEvent(new VastClickTrackingEvent(this.AdUnit.info.vastAdData));
            }

            PlatformServices.SendNotification(this.AdUnit.ctaTitle, this.AdUnit.ctaDescription, this.AdUnit.ctaUrl);
			gameObject.SetActive(false);
		}
	}
}
