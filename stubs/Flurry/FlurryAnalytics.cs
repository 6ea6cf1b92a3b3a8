// Stand-in for the Prime31 Flurry analytics plug-in.
namespace Prime31
{
    public static class FlurryAnalytics
    {
        public static void logEvent(string name) => UnityEngine.Debug.Log("Flurry: " + name);
    }
}
