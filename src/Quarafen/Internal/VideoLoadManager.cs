/*
 * Wraps one BackgroundLoad that fetches a video from a URL and turns its results into events. The
 * completion and error callbacks only queue their payload. Update raises progress each frame while
 * a load is partway done, and drains at most one queued completion and one queued error per frame,
 * so subscribers are always called from Update.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Quarafen.Internal
{
    public class VideoLoadManager : DependentSingleton<VideoLoadManager>
    {
        public delegate void VideoLoadCompleteDelegate(string fileLocation);
        public event VideoLoadCompleteDelegate OnVideoLoadComplete;

        public delegate void VideoLoadProgressDelegate(long bytesLoaded, long bytesTotal);
        public event VideoLoadProgressDelegate OnVideoLoadProgress;

        public delegate void VideoLoadErrorDelegate(string error);
        public event VideoLoadErrorDelegate OnVideoLoadError;

        BackgroundLoad _loader;
    
		void Awake(){
			_loader = new BackgroundLoad();
		}

        bool loadInProgress = false;

        List<string> _pendingVideoLoadCompleteEvents = new List<string>();
        List<string> _pendingVideoLoadErrorEvents = new List<string>();


        void Update(){

            // Progress is reported only while it is strictly between 0 and 1, so no progress event
            // is raised before data arrives or after the load ends.
            if(this.loadInProgress && _loader.loadProgress > 0d && _loader.loadProgress < 1d && OnVideoLoadProgress != null){
                OnVideoLoadProgress(_loader.bytesReceived, _loader.totalBytesToReceive);
            }

            if(_pendingVideoLoadCompleteEvents.Count > 0){
                if(OnVideoLoadComplete != null){
                    OnVideoLoadComplete(_pendingVideoLoadCompleteEvents[0]);
                }
                // The entry is removed even when there are no subscribers, so results nobody hears
                // are dropped rather than kept for later subscribers.
                _pendingVideoLoadCompleteEvents.RemoveAt(0);
            }

            if(_pendingVideoLoadErrorEvents.Count > 0){
                if(OnVideoLoadError != null){
                    OnVideoLoadError(_pendingVideoLoadErrorEvents[0]);
                }
                _pendingVideoLoadErrorEvents.RemoveAt(0);
            }

        }

        public void LoadFromUrl(string videoUrl, string adId)
        {
            this.loadInProgress = true;
            _loader.StartLoad(videoUrl, this.HandleLoadComplete, this.HandleLoadError);
        }

		protected void HandleLoadComplete(string fileLocation){
            this.loadInProgress = false;
            _loader.Stop();
			_pendingVideoLoadCompleteEvents.Add(fileLocation);
		}

		protected void HandleLoadError(string error){
            this.loadInProgress = false;
            _pendingVideoLoadErrorEvents.Add(error);
		}
    }
}
