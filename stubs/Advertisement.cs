// Stand-in for the ad service, which is not rebuilt: a rewarded ad is logged as shown and watched
// to the end.
public static class Advertisement
{
    public static void Show()
    {
        UnityEngine.Debug.Log("Rewarded ad shown and watched to the end");
    }
}
