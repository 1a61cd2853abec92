/*
 * Declares the session lifecycle events sent to the usage path. Each only sets its event name; the
 * elapsed time passed in goes out as timeMeasured through UsageEvent.
 */
using UnityEngine;

namespace Quarafen.Internal {
    public class BeginSessionEvent : UsageEvent {
        public BeginSessionEvent(float timeElapsed) : base(timeElapsed) {}
        
        protected override string EventName {
            get { return "BeginSession"; }
        }
    }

    public class PauseSessionEvent : UsageEvent {
        public PauseSessionEvent(float timeElapsed) : base(timeElapsed) {}
        
        protected override string EventName {
            get { return "PauseSession"; }
        }
    }

    public class ResumeSessionEvent : UsageEvent {
        public ResumeSessionEvent(float timeElapsed) : base(timeElapsed) {}
        
        protected override string EventName {
            get { return "ResumeSession"; }
        }
    }

    public class EndSessionEvent : UsageEvent {
        public EndSessionEvent(float timeElapsed) : base(timeElapsed) {}
        
        protected override string EventName {
            get { return "EndSession"; }
        }
    }
}
