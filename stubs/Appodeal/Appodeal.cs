// Stand-in for the Appodeal ads SDK.
using UnityEngine;

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 3;
        private static int initialized;

        public static void initialize(string appKey, int adTypes)
        {
            initialized |= adTypes;
            Debug.Log("Appodeal: initialized " + adTypes);
        }

        /// <summary>
        /// Loaded once initialized here; the real SDK fetches an ad first.
        /// </summary>
        public static bool isLoaded(int adTypes) => (initialized & adTypes) == adTypes;

        public static bool show(int adTypes)
        {
            Debug.Log("Appodeal: interstitial shown");
            return true;
        }
    }
}
