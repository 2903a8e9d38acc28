// Stand-in for the Appodeal ads SDK (AppodealAds.Unity.Api): the calls the game makes.
using System.Collections.Generic;
using AppodealAds.Unity.Common;
using Plugins;
using UnityEngine;

namespace AppodealAds.Unity.Api
{
    /// <summary>
    /// No ad network is reached: the SDK keeps what it was asked (key, ad types, each show) and
    /// logs it, and a shown ad runs as a finished ad would: loaded on the frame after it is asked
    /// for, then shown, then after VideoLength seconds finished and closed, then loaded again.
    /// Ad type 128 is the video (rewarded and non-skippable alike); it is reported to the
    /// non-skippable listener, or to the rewarded one (with no reward) when only that is set.
    /// </summary>
    public static class Appodeal
    {
        private const int VideoType = 128;

        /// <summary>
        /// Seconds a video ad plays before it finishes.
        /// </summary>
        private const float VideoLength = 3f;

        private static readonly List<int> _shownAdTypes = new List<int>();
        private static IRewardedVideoAdListener _rewardedListener;
        private static INonSkippableVideoAdListener _nonSkippableListener;
        private static int _requestedAdTypes;
        private static int _loadedAdTypes;

        /// <summary>
        /// The app key the SDK was initialized with (null before).
        /// </summary>
        public static string AppKey { get; private set; }

        /// <summary>
        /// The ad types of every show asked for, in order.
        /// </summary>
        public static IReadOnlyList<int> ShownAdTypes
        {
            get { return _shownAdTypes; }
        }

        public static void disableLocationPermissionCheck()
        {
            Debug.Log("[Appodeal stand-in] location permission check disabled");
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
        {
            _rewardedListener = listener;
        }

        public static void setNonSkippableVideoCallbacks(INonSkippableVideoAdListener listener)
        {
            _nonSkippableListener = listener;
        }

        public static void initialize(string appKey, int adTypes)
        {
            AppKey = appKey;
            _requestedAdTypes |= adTypes;
            Debug.Log("[Appodeal stand-in] initialize, ad types " + adTypes);
            Load(adTypes);
        }

        public static bool isLoaded(int adTypes)
        {
            return (_loadedAdTypes & adTypes) != 0;
        }

        /// <summary>
        /// Shows a loaded ad of the given types; false when none is loaded.
        /// </summary>
        public static bool show(int adTypes)
        {
            if (!isLoaded(adTypes))
            {
                return false;
            }
            int shown = _loadedAdTypes & adTypes;
            _loadedAdTypes &= ~shown;
            _shownAdTypes.Add(adTypes);
            Debug.Log("[Appodeal stand-in] show, ad types " + adTypes);
            if ((shown & VideoType) != 0)
            {
                PluginRunner.After(0f, VideoShown);
                PluginRunner.After(VideoLength, VideoFinished);
            }
            else
            {
                Load(shown);
            }
            return true;
        }

        private static void Load(int adTypes)
        {
            PluginRunner.After(0f, () =>
            {
                _loadedAdTypes |= adTypes & _requestedAdTypes;
                if ((adTypes & VideoType) == 0)
                {
                    return;
                }
                if (_nonSkippableListener != null)
                {
                    _nonSkippableListener.onNonSkippableVideoLoaded();
                }
                else if (_rewardedListener != null)
                {
                    _rewardedListener.onRewardedVideoLoaded();
                }
            });
        }

        private static void VideoShown()
        {
            if (_nonSkippableListener != null)
            {
                _nonSkippableListener.onNonSkippableVideoShown();
            }
            else if (_rewardedListener != null)
            {
                _rewardedListener.onRewardedVideoShown();
            }
        }

        private static void VideoFinished()
        {
            Debug.Log("[Appodeal stand-in] video finished");
            if (_nonSkippableListener != null)
            {
                _nonSkippableListener.onNonSkippableVideoFinished();
                _nonSkippableListener.onNonSkippableVideoClosed(true);
            }
            else if (_rewardedListener != null)
            {
                _rewardedListener.onRewardedVideoFinished(0, string.Empty);
                _rewardedListener.onRewardedVideoClosed(true);
            }
            Load(VideoType);
        }
    }
}
