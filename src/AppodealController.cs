/*
 * Wraps the Appodeal ads API for interstitials alone: _intialize registers the interstitial type
 * with the app key, then the other two methods check for a loaded interstitial and show it.
 */
using AppodealAds.Unity.Api;

namespace CannibalSimulator
{
    public static class AppodealController
    {
        // The real app key isn't ours.
        private const string AppKey = "";

        public static void _intialize()
        {
            Appodeal.initialize(AppKey, Appodeal.INTERSTITIAL);
        }

        public static bool isInterstitialLoaded()
        {
            return Appodeal.isLoaded(Appodeal.INTERSTITIAL);
        }

        public static void showInterstitial()
        {
            Appodeal.show(Appodeal.INTERSTITIAL);
        }
    }
}
