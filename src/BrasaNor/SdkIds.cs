namespace BrasaNor
{
    /// <summary>
    /// Ids the ad SDKs are started with; set to the game's own before a release.
    /// </summary>
    public static class SdkIds
    {
        public const string AdMobId = "ca-app-pub-0000000000000000~0000000000";
    }
}
