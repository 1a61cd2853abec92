/*
 * Models VAST tracking events as objects that carry the tracking URLs of one event type. The base
 * constructor reads the subclass's trackingEventType, looks up that type's URL list in the ad
 * data, keeps it and logs the dispatch, and trackingUrls hands the list back. The eleven
 * subclasses differ only in the event type they return, which picks the list.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Quarafen.Internal
{
    public abstract class VastTrackingEvent : IVastEvent
    {
        #region Members
        /// <summary>
        /// Set once in the constructor; no member of this class changes it afterwards.
        /// </summary>
        private List<string> _trackingUrls;
        #endregion


        #region Abstract Properties
        /// <summary>
        /// Read from the base constructor before subclass constructors run, so overrides must not
        /// depend on subclass fields; each one here returns a constant.
        /// </summary>
        public abstract VastEventType trackingEventType { get; }
        #endregion


        #region Constructors
        public VastTrackingEvent(VastAdDataCollection vastAdData)
        {
            // Looks up the URLs under the type the subclass reports, via the virtual property
            // above.
            _trackingUrls = vastAdData.trackingUrlsByType[trackingEventType];

            // The log line is written when the event object is built, not when its URLs are read.
            QuarafenLogger.LogInternalInfo("Dispatching VAST Event " + trackingEventType);
        }
        #endregion


        #region Properties
        /// <summary>
        /// Returns the stored list itself, so changes made through it reach the field's list.
        /// </summary>
        public List<string> trackingUrls
        {
            get
            {
                return _trackingUrls;
            }
        }
        #endregion
    }


    /// <summary>
    /// Carries the Impression URLs of the VAST ad.
    /// </summary>
    public class VastImpressionEvent : VastTrackingEvent
    {
        #region Constructors
        public VastImpressionEvent(VastAdDataCollection vastAdData) : base(vastAdData) { }
        #endregion


        #region Overriden Members
        public override VastEventType trackingEventType
        {
            get
            {
                return VastEventType.Impression;
            }
        }
        #endregion
    }


    /// <summary>
    /// Carries the ClickTracking URLs, picked when the object is built.
    /// </summary>
    public class VastClickTrackingEvent : VastTrackingEvent
    {
        #region Constructors
        public VastClickTrackingEvent(VastAdDataCollection vastAdData) : base(vastAdData) { }
        #endregion


        #region Overriden Members
        public override VastEventType trackingEventType
        {
            get
            {
                return VastEventType.ClickTracking;
            }
        }
        #endregion
    }


    /// <summary>
    /// Carries the Error URLs of the VAST ad.
    /// </summary>
    public class VastErrorEvent : VastTrackingEvent
    {
        #region Constructors
        public VastErrorEvent(VastAdDataCollection vastAdData) : base(vastAdData) { }
        #endregion


        #region Overriden Members
        public override VastEventType trackingEventType
        {
            get
            {
                return VastEventType.Error;
            }
        }
        #endregion
    }


    /// <summary>
    /// Carries the CreativeView URLs of the VAST ad.
    /// </summary>
    public class VastCreativeViewEvent : VastTrackingEvent
    {
        #region Constructors
        public VastCreativeViewEvent(VastAdDataCollection vastAdData) : base(vastAdData) { }
        #endregion


        #region Overriden Members
        public override VastEventType trackingEventType
        {
            get
            {
                return VastEventType.CreativeView;
            }
        }
        #endregion
    }


    /// <summary>
    /// Carries the Start URLs of the VAST ad.
    /// </summary>
    public class VastStartEvent : VastTrackingEvent
    {
        #region Constructors
        public VastStartEvent(VastAdDataCollection vastAdData) : base(vastAdData) { }
        #endregion


        #region Overriden Members
        public override VastEventType trackingEventType
        {
            get
            {
                return VastEventType.Start;
            }
        }
        #endregion
    }


    /// <summary>
    /// Carries the URLs stored under the Midpoint type.
    /// </summary>
    public class VastMidPointEvent : VastTrackingEvent
    {
        #region Constructors
        public VastMidPointEvent(VastAdDataCollection vastAdData) : base(vastAdData) { }
        #endregion


        #region Overriden Members
        public override VastEventType trackingEventType
        {
            get
            {
                return VastEventType.Midpoint;
            }
        }
        #endregion
    }


    /// <summary>
    /// Carries the FirstQuartile URLs of the VAST ad.
    /// </summary>
    public class VastFirstQuartileEvent : VastTrackingEvent
    {
        #region Constructors
        public VastFirstQuartileEvent(VastAdDataCollection vastAdData) : base(vastAdData) { }
        #endregion


        #region Overriden Members
        public override VastEventType trackingEventType
        {
            get
            {
                return VastEventType.FirstQuartile;
            }
        }
        #endregion
    }


    /// <summary>
    /// Carries the SecondQuartile URLs of the VAST ad.
    /// </summary>
    public class VastSecondQuartileEvent : VastTrackingEvent
    {
        #region Constructors
        public VastSecondQuartileEvent(VastAdDataCollection vastAdData) : base(vastAdData) { }
        #endregion


        #region Overriden Members
        public override VastEventType trackingEventType
        {
            get
            {
                return VastEventType.SecondQuartile;
            }
        }
        #endregion
    }


    /// <summary>
    /// Carries the ThirdQuartile URLs of the VAST ad.
    /// </summary>
    public class VastThirdQuartileEvent : VastTrackingEvent
    {
        #region Constructors
        public VastThirdQuartileEvent(VastAdDataCollection vastAdData) : base(vastAdData) { }
        #endregion


        #region Overriden Members
        public override VastEventType trackingEventType
        {
            get
            {
                return VastEventType.ThirdQuartile;
            }
        }
        #endregion
    }


    /// <summary>
    /// Carries the FourthQuartile URLs of the VAST ad.
    /// </summary>
    public class VastFourthQuartileEvent : VastTrackingEvent
    {
        #region Constructors
        public VastFourthQuartileEvent(VastAdDataCollection vastAdData) : base(vastAdData) { }
        #endregion


        #region Overriden Members
        public override VastEventType trackingEventType
        {
            get
            {
                return VastEventType.FourthQuartile;
            }
        }
        #endregion
    }


    /// <summary>
    /// Carries the Complete URLs of the VAST ad.
    /// </summary>
    public class VastCompleteEvent : VastTrackingEvent
    {
        #region Constructors
        public VastCompleteEvent(VastAdDataCollection vastAdData) : base(vastAdData) { }
        #endregion


        #region Overriden Members
        public override VastEventType trackingEventType
        {
            get
            {
                return VastEventType.Complete;
            }
        }
        #endregion
    }
}
