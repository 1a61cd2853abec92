/*
 * Declares the four quartile events, sent to the impression path. They add nothing to the
 * AdUnitEvent payload but their event names, so they differ from ImpressionEvent only in
 * eventType.
 */
using UnityEngine;

namespace Quarafen.Internal {
    public abstract class TrackingEvent : AdUnitEvent {        
        /// <summary>
        /// Protected constructor: only subclasses that supply their own path and name can be built.
        /// </summary>
        protected TrackingEvent(AdUnitInfo data) : base(data) {}
    }

    public class FirstQuartileViewedEvent : TrackingEvent {        
        public FirstQuartileViewedEvent(AdUnitInfo data) : base(data) {}
        public override string destinationUrlSuffix { get { return "/impression"; }}
        /// <summary>
        /// Each quartile class repeats the same path; only this name differs between the four.
        /// </summary>
        protected override string EventName {get{ return "DisplayFirstQuartile"; }}
    }

    public class SecondQuartileViewedEvent : TrackingEvent {        
        public SecondQuartileViewedEvent(AdUnitInfo data) : base(data) {}
        public override string destinationUrlSuffix { get { return "/impression"; }}
        protected override string EventName {get{ return "DisplaySecondQuartile"; }}
    }

    public class ThirdQuartileViewedEvent : TrackingEvent {        
        public ThirdQuartileViewedEvent(AdUnitInfo data) : base(data) {}
        public override string destinationUrlSuffix { get { return "/impression"; }}
        protected override string EventName {get{ return "DisplayThirdQuartile"; }}
    }

    public class FourthQuartileViewedEvent : TrackingEvent {        
        public FourthQuartileViewedEvent(AdUnitInfo data) : base(data) {}
        public override string destinationUrlSuffix { get { return "/impression"; }}
        protected override string EventName {get{ return "DisplayFourthQuartile"; }}
    }
}
