/*
 * Declares the request event, built from a placement, and the impression and call-to-action
 * events, built from an ad unit. A request carries only the event name and placementId; the other
 * two also carry the unit's ad type, ids and vast flag from AdUnitEvent.
 */
using UnityEngine;

namespace Quarafen.Internal {
    public class RequestEvent : PlacementEvent {
        public RequestEvent(Placement placement) : base(placement) {
            this.placement = placement;
        }
        
        public override string destinationUrlSuffix { get { return "/request"; }}
        
        protected override string EventName {
            get { return "Request"; }
        }
        
        protected override JSONNode CreateJsonNode() {
            JSONNode node = base.CreateJsonNode();
            
            // PlacementEvent writes no keys of its own, so the id is added here.
            node[JSON_PLACEMENT_ID_KEY] = placement.placementId;
            
            return node;
        }
    }

    public class ImpressionEvent : TrackingEvent {
        public ImpressionEvent(AdUnitInfo data) : base(data) {}
        
        /// <summary>
        /// Shares the impression path with the quartile events; eventType tells them apart.
        /// </summary>
        public override string destinationUrlSuffix { get { return "/impression"; }}
        
        protected override string EventName {
            get { return "Impression"; }
        }
    }
    
    public class CallToActionEvent : TrackingEvent {        
        public CallToActionEvent(AdUnitInfo data) : base(data) {}
        
        public override string destinationUrlSuffix { get { return "/cta"; }}
        
        protected override string EventName {
            get { return "CallToAction"; }
        }
    }
}
