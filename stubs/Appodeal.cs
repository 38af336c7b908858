// Stand-in for the Appodeal ads SDK (AppodealAds.Unity.Api/Common): initialize, auto-cache, isLoaded
// once initialized for that type, show. A rewarded show calls the listener: shown, finished with the
// reward set up for the app, closed. It prints what it shows.
using System;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Common
{
    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded(bool isPrecache);
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoFinished(double amount, string name);
        void onRewardedVideoClosed(bool finished);
        void onRewardedVideoExpired();
    }
}

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 3;
        public const int REWARDED_VIDEO = 128;
        /// <summary>The reward set up for the app on the ads service.</summary>
        public static double rewardAmount = 20;
        public static string rewardName = "cards";
        public static int initializedTypes;
        public static int shownInterstitials;
        static IRewardedVideoAdListener listener;

        public static void initialize(string appKey, int adTypes, bool consent)
        {
            initializedTypes |= adTypes;
            Console.WriteLine($"[ads] initialized (consent: {consent})");
        }

        public static void setAutoCache(int adTypes, bool autoCache) { }
        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener l) => listener = l;
        public static bool isLoaded(int adType) => (initializedTypes & adType) == adType;

        public static void show(int adType)
        {
            if (adType == INTERSTITIAL)
            {
                shownInterstitials++;
                Console.WriteLine("[ads] interstitial shown");
                return;
            }
            Console.WriteLine($"[ads] rewarded video shown: {rewardAmount} {rewardName}");
            listener?.onRewardedVideoShown();
            listener?.onRewardedVideoFinished(rewardAmount, rewardName);
            listener?.onRewardedVideoClosed(true);
        }
    }
}
