/*
 * Scene placement for interstitials: on Start it disables itself if AdManager or its placement ID
 * is missing. Otherwise it registers with AdManager, and HandleAdUnitReady then takes ready units.
 */
using UnityEngine;
using System;

namespace Quarafen.Internal
{
	public class InterstitialPlacement : Placement
	{
		public delegate void ZeroArgHandler();

		public event ZeroArgHandler VideoReady;

		[NonSerialized]
		public InterstitialAdUnit loadedAdUnit;

		private void Start()
		{
			if (Singleton<AdManager>.Instance == null)
			{
				QuarafenLogger.LogExternalWarning("Quarafen_AdManager is not added to the scene, or is disabled. Plase add it to the scene or enable it.");
				gameObject.SetActive(false);
				return;
			}

			if (string.IsNullOrEmpty(placementId))
			{
				QuarafenLogger.LogExternalWarning("No placement ID was specificed. Please ensure that your placements all have IDs and try again.");
				gameObject.SetActive(false);
			}
			else 
			{
				AdManager.RegisterInterstitialPlacement(this);
			}
		}

		public void HandleAdUnitReady(InterstitialAdUnit adUnit)
		{
			// Only the first ready unit is kept and dequeued from AdManager; later ones are not
			// stored, but VideoReady still fires on every call.
			if (loadedAdUnit == null)
			{
				loadedAdUnit = adUnit;
				AdManager.DequeueInterstitialAdUnit(placementId, adUnit);
			}

			if (VideoReady != null)
			{
				VideoReady();
			}
		}
	}
}
