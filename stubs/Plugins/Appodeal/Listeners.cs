// Stand-in for the Appodeal ads SDK (AppodealAds.Unity.Common): the video listener interfaces.
namespace AppodealAds.Unity.Common
{
    /// <summary>
    /// Told how a rewarded video ad goes.
    /// </summary>
    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded();
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoFinished(int amount, string name);
        void onRewardedVideoClosed(bool finished);
    }

    /// <summary>
    /// Told how a non-skippable video ad goes.
    /// </summary>
    public interface INonSkippableVideoAdListener
    {
        void onNonSkippableVideoLoaded();
        void onNonSkippableVideoFailedToLoad();
        void onNonSkippableVideoShown();
        void onNonSkippableVideoFinished();
        void onNonSkippableVideoClosed(bool finished);
    }
}
