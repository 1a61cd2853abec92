/*
 * Builds the JSON payloads for remote events. Each class in a chain adds keys through
 * CreateJsonNode after calling its base, and Json serialises a fresh node on every read. Ad unit
 * events add the unit's ids and type, placement events keep the placement, and usage events add
 * elapsed time and target the usage path.
 */
using UnityEngine;

namespace Quarafen.Internal {
    public abstract class RemoteEventData {
        private const string JSON_EVENT_NAME_KEY        = "eventType";
        protected const string JSON_PLACEMENT_ID_KEY    = "placementId";
        protected const string JSON_AD_TYPE_KEY         = "adType";
        protected const string JSON_AD_ID_KEY           = "adId";
        protected const string JSON_REQUEST_ID_KEY      = "requestId";
        protected const string JSON_TIME_MEASURED_KEY   = "timeMeasured";
        protected const string JSON_VAST_KEY			= "vast";
        
        /// <summary>
        /// Rebuilt on each access, so changes to public fields after construction appear in the
        /// next read.
        /// </summary>
        public string Json {
            get { 
                return CreateJsonNode().ToString();
            }
        }
        
        /// <summary>
        /// Path appended to the endpoint; set per branch here or per event in subclasses.
        /// </summary>
        public abstract string destinationUrlSuffix { get; }
        protected abstract string EventName { get; }
        
        protected virtual JSONNode CreateJsonNode() {
            JSONNode node = new JSONClass();
            
            node[JSON_EVENT_NAME_KEY] = EventName;
            
            return node;
        }
    }

    public abstract class PlacementEvent : RemoteEventData {
        public Placement placement;
        public PlacementEvent(Placement placement) {
            this.placement = placement;
        }
    }

    public abstract class AdUnitEvent : RemoteEventData {
        public AdUnitInfo adUnitData;
        
        public AdUnitEvent(AdUnitInfo data) {
            adUnitData = data;
        }
        
        protected override JSONNode CreateJsonNode() {
            JSONNode node = base.CreateJsonNode();
            
            node[JSON_PLACEMENT_ID_KEY]	= adUnitData.placementId;
            node[JSON_AD_TYPE_KEY] 		= adUnitData.adTypeString;
            node[JSON_AD_ID_KEY]		= adUnitData.adId;
            node[JSON_REQUEST_ID_KEY]	= adUnitData.requestId;
            // The vast key is only written when true; a non-VAST unit's payload has no vast key at
            // all.
            if(adUnitData.isVast) {
            	node[JSON_VAST_KEY].AsBool = adUnitData.isVast;
            }
            return node;
        }
    }

    // usageEvents are sent to the /usage endpoint    
    public abstract class UsageEvent : RemoteEventData {
        public float timeElapsed;

        public UsageEvent(float timeElapsed) {
            this.timeElapsed = timeElapsed;
        }
        
        public override string destinationUrlSuffix { 
            get { return "/usage"; }
        }
        
        protected override JSONNode CreateJsonNode() {
            JSONNode node = base.CreateJsonNode();
            
            // Sent as text in the current culture's format, like the analytics durations.
            node[JSON_TIME_MEASURED_KEY] = timeElapsed.ToString();
            
            return node;
        }
    }
}
