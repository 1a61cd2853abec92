/*
 * Defines the view and gaze analytics events that the 3D ad tracker submits, all posted to the
 * analytics path. Each class only names its event; the two leave events also add the measured
 * duration under the timeMeasured key, on top of the event name and ad unit fields written by the
 * base classes.
 */
using UnityEngine;

namespace Quarafen.Internal {
    // all analytics events go to the /analytics endpoint, we'll just make that a root level class
    public abstract class AnalyticsEvent : AdUnitEvent {
        protected AnalyticsEvent(AdUnitInfo data) : base(data) {}
        
        /// <summary>
        /// Every analytics subclass inherits this path, so they differ only by event name and any
        /// extra fields.
        /// </summary>
        public override string destinationUrlSuffix { get { return "/analytics"; }}
    }

    public class EnterViewEvent : AnalyticsEvent {
        public EnterViewEvent(AdUnitInfo data) : base(data) {}
        
        protected override string EventName {
            get { return "EnterView"; }
        }
    }

    public class LeaveViewEvent : AnalyticsEvent {
        public float timeInView = -1.0f;
        
        public LeaveViewEvent(AdUnitInfo data, float timeInView) : base(data) {
            this.timeInView = timeInView;
        }
        
        protected override string EventName {
            get { return "LeaveView"; }
        }
        
        protected override JSONNode CreateJsonNode() {
            JSONNode node = base.CreateJsonNode();
            
            // The duration goes out as text from float.ToString in the current culture's number
            // format, not as a JSON number.
            node[JSON_TIME_MEASURED_KEY] = timeInView.ToString();
            
            return node;
        }
    }

    public class EnterGazeEvent : AnalyticsEvent {
        public EnterGazeEvent(AdUnitInfo data) : base(data) {}
        
        protected override string EventName {
            get { return "StartGaze"; }
        }
    }

    /// <summary>
    /// timeInGaze holds the gaze duration passed in from the tracker.
    /// </summary>
    public class LeaveGazeEvent : AnalyticsEvent {
        public float timeInGaze = -1.0f;
        
        public LeaveGazeEvent(AdUnitInfo data, float timeInGaze) : base(data) {
            this.timeInGaze = timeInGaze;
        }
        
        protected override string EventName {
            get { return "EndGaze"; }
        }
        
        protected override JSONNode CreateJsonNode() {
            JSONNode node = base.CreateJsonNode();
            
            // Same layout as LeaveViewEvent: the gaze seconds are written as text under the shared
            // timeMeasured key.
            node[JSON_TIME_MEASURED_KEY] = timeInGaze.ToString();
            
            return node;
        }
    }
}
