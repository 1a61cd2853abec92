/*
 * Interstitial ad unit that fetches a video file. The constructor starts the base-class data
 * request. LoadData checks the placement type, takes the source URL from the VAST data or the
 * plain info, and moves on to asset acquisition. Acquisition subscribes to VideoLoadManager's
 * singleton events and asks it to load the file. Completion or error removes all three handlers,
 * then moves to Ready, which hands the unit to AdManager, or to Error.
 */
using System.IO;
using System.Xml.XPath;

namespace Quarafen.Internal
{
	[System.Serializable]
	public class InterstitialAdUnit : AdUnit
	{
		private string _fileLocation;
		private string _sourceUrl;
		private string _ctaUrl;
		private string _ctaTitle;
		private string _ctaDescription;

		public string fileLocation { get { return _fileLocation; } }

		/// <summary>
		/// Each CTA value is computed on first read and then cached. info, and for VAST ads
		/// vastAdData.inline, must be set by then, or the read throws; a null result is recomputed
		/// on the next read.
		/// </summary>
		public string ctaUrl
		{ get { if (_ctaUrl == null) _ctaUrl = info.isVast ? info.vastAdData.inline.clickThroughUri : info.clickThroughUrl; return _ctaUrl; } }
		public string ctaTitle
		{ get { if (_ctaTitle == null) _ctaTitle = info.isVast ? info.vastAdData.inline.adTitle : "Learn More"; return _ctaTitle; } }
		public string ctaDescription
		{ get { if (_ctaDescription == null) _ctaDescription = "Tap to visit sponsored content"; return _ctaDescription; } }

		public InterstitialAdUnit(string placementId)
		{
			_placementId = placementId;

			Initialize();
		}

		public override void LoadData(AdUnitInfo data)
		{
			// Missing or mismatched data only logs, and the state stays AcquiringData.
			if (data == null || data.placementType != PlacementType.Interstitial)
			{
				QuarafenLogger.LogExternalWarning("Invalid configuration for placement (ID: " + PlacementId + "). Check the placement ID to ensure it matches a Interstitial ID and try again.");
				return;
			}

			info = data;

			_sourceUrl = data.isVast ? data.vastAdData.sourceUrl : data.dataSourceUrl;

			SetState(AdUnitState.AcquiringAsset);
		}

		protected override void AcquireAsset()
		{
			// Handlers are attached before LoadFromUrl, so an event raised during that call still
			// reaches them.
			Singleton<VideoLoadManager>.Instance.OnVideoLoadProgress += HandleLoadProgress;
			Singleton<VideoLoadManager>.Instance.OnVideoLoadComplete += HandleLoadComplete;
			Singleton<VideoLoadManager>.Instance.OnVideoLoadError += HandleLoadError;

			Singleton<VideoLoadManager>.Instance.LoadFromUrl (_sourceUrl, info.adId);
		}

		public void HandleLoadProgress (long bytesLoaded, long bytesTotal)
		{
			QuarafenLogger.LogInternalInfo(string.Format("Interstitial download progress: {0}/{1}", bytesLoaded, bytesTotal));
		}

		public void HandleLoadComplete (string fileLocation)
		{
			QuarafenLogger.LogInternalInfo("Video load complete. File location: " + fileLocation);

			Singleton<VideoLoadManager>.Instance.OnVideoLoadProgress -= HandleLoadProgress;
			Singleton<VideoLoadManager>.Instance.OnVideoLoadComplete -= HandleLoadComplete;
			Singleton<VideoLoadManager>.Instance.OnVideoLoadError -= HandleLoadError;

			_fileLocation = fileLocation;

			SetState(AdUnitState.Ready);
		}

		public void HandleLoadError (string error)
		{
			QuarafenLogger.LogInternalError(error);
			Singleton<VideoLoadManager>.Instance.OnVideoLoadProgress -= HandleLoadProgress;
			Singleton<VideoLoadManager>.Instance.OnVideoLoadComplete -= HandleLoadComplete;
			Singleton<VideoLoadManager>.Instance.OnVideoLoadError -= HandleLoadError;
			SetState(AdUnitState.Error);
		}
			
		protected override void HandleReady()
		{
			AdManager.HandleInterstitialAdUnitReady(_placementId, this);
		}
	}
}
