/*
 * Holds the server's description of one ad and turns its type string into the AdType enum.
 */
namespace Quarafen.Internal
{
	public class AdUnitInfo
	{
		public PlacementType placementType;
		public string adTypeString;
		public string placementId;
		public string adId;
		public string requestId;
		public string dataSourceUrl;
		public string clickThroughUrl;
        public bool isVast;
        public VastAdDataCollection vastAdData;

        /// <summary>
        /// Computed on every read, not cached: "video2d" yields VideoFlat, while any unknown
        /// string, null included, logs an external error and yields None, so callers must handle
        /// None.
        /// </summary>
        public AdType adType
		{
			get
			{
				switch (adTypeString)
				{
				case "video3d":
					return AdType.Video360;
				case "video2d":
					return AdType.VideoFlat;
				case "image3d":
					return AdType.Object3d;
				default:
					QuarafenLogger.LogExternalError("Unexpected ad type string: " + adTypeString);
					return AdType.None;
				}
			}
		}

		public AdUnitInfo(PlacementType type, string placementId, string adTypeString, string adId, string requestId, string dataSourceUrl, string clickThroughUrl, bool isVast = false)
		{
			placementType = type;
			this.placementId = placementId;
			this.adTypeString = adTypeString;
			this.adId = adId;
			this.requestId = requestId;
			this.dataSourceUrl = dataSourceUrl;
			this.clickThroughUrl = clickThroughUrl;
            this.isVast = isVast;
            // vastAdData exists only for VAST ads and stays null otherwise, so readers check
            // isVast first.
            if (isVast)
            {
                vastAdData = new VastAdDataCollection();
            }
		}
	}
}
