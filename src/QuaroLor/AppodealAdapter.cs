/*
 * Adapts the Appodeal SDK to IExternalAdvertisingNetwork for video ads, using one ad type value
 * for initialization, load checks and showing. Awake keeps the object across scene loads,
 * registers it for rewarded and non-skippable video callbacks, and initializes with the free app
 * key. TryToShowAd shows a loaded video, raises Shown and starts a five-second watchdog. Closed is
 * raised once per show, either by the first close callback or by the watchdog when no shown
 * callback arrived in time.
 */
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using System;
using System.Collections;
using UnityEngine;

namespace QuaroLor
{
    public class AppodealAdapter : MonoBehaviour, IExternalAdvertisingNetwork, IRewardedVideoAdListener, INonSkippableVideoAdListener
    {
        [SerializeField]
        private string _freeAppKey;

        [SerializeField]
        private string _paidAppKey;

        private bool _videoActuallyStarted;

        private bool _closedNotified;

        public event Action Shown;

        public event Action Closed;

        public void Awake()
        {
            // Keeps the adapter, its SDK listeners and any running watchdog alive across scene
            // changes.
            DontDestroyOnLoad(gameObject);

            Appodeal.disableLocationPermissionCheck();
            Appodeal.setRewardedVideoCallbacks(this);
            Appodeal.setNonSkippableVideoCallbacks(this);

            int adType = 128;

            Debug.Log("[Appodeal] initialize");

            Appodeal.initialize(_freeAppKey, adType);
        }

        public void Init() { }

        public bool TryToShowAd()
        {
            // Both flags are reset before each attempt, so state from the previous show cannot
            // hold back this show's Closed event.
            _videoActuallyStarted = false;
            _closedNotified = false;

            // When no video is loaded or show returns false, the method returns false without
            // raising Shown or starting the watchdog.
            if (CanShowVideo())
                if (Appodeal.show(128))
                {
                    Shown?.Invoke();
                    StartCoroutine(AntiHangTimer());
                    return true;
                }

            return false;
        }

        public bool CanShowAnything()
        {
            return CanShowVideo();
        }

        private bool CanShowVideo()
        {
            if (Appodeal.isLoaded(128))
                return true;

            Debug.Log("[Appodeal] Skip video: Video not loaded");
            return false;
        }

        private void NotifyClosed()
        {
            // Closed is raised once per show, by the watchdog or by the close callback.
            if (_closedNotified)
                return;
            _closedNotified = true;
            Closed?.Invoke();
        }

        private IEnumerator AntiHangTimer()
        {
            // WaitForSeconds uses scaled time, so with Time.timeScale at 0 the watchdog never
            // reaches its check.
            yield return new WaitForSeconds(5);
            // When a video starts later than this check, its close callback no longer raises
            // Closed, since it was raised here.
            if (!_videoActuallyStarted)
            {
                Debug.Log("Ad not started after 5 seconds");
                NotifyClosed();
            }
        }

        void INonSkippableVideoAdListener.onNonSkippableVideoLoaded()
        {
            Debug.Log("[Appodeal] Non-skippable video loaded");
        }

        void INonSkippableVideoAdListener.onNonSkippableVideoFailedToLoad()
        {
            Debug.Log("[Appodeal] Non-skippable video failed to load");
        }

        void INonSkippableVideoAdListener.onNonSkippableVideoShown()
        {
            Debug.Log("[Appodeal] Non-skippable video shown");
            // Either shown callback marks the video as started, which stops the watchdog from
            // raising Closed.
            _videoActuallyStarted = true;
        }

        void INonSkippableVideoAdListener.onNonSkippableVideoFinished()
        {
            Debug.Log("[Appodeal] Non-skippable video finished");
        }

        void INonSkippableVideoAdListener.onNonSkippableVideoClosed(bool finished)
        {
            Debug.Log("[Appodeal] Non-skippable video closed");
            // Closed is routed through NotifyClosed whether or not the video finished.
            NotifyClosed();
        }

        void IRewardedVideoAdListener.onRewardedVideoLoaded()
        {
            Debug.Log("[Appodeal] Rewarded video loaded");
        }

        void IRewardedVideoAdListener.onRewardedVideoFailedToLoad()
        {
            Debug.Log("[Appodeal] Rewarded video failed to load");
        }

        void IRewardedVideoAdListener.onRewardedVideoShown()
        {
            Debug.Log("[Appodeal] Rewarded video shown");
            _videoActuallyStarted = true;
        }

        void IRewardedVideoAdListener.onRewardedVideoFinished(int amount, string name)
        {
            Debug.Log("[Appodeal] Rewarded video finished");
        }

        void IRewardedVideoAdListener.onRewardedVideoClosed(bool finished)
        {
            Debug.Log("[Appodeal] Rewarded video closed");
            NotifyClosed();
        }
    }
}
