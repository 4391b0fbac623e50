// Stand-in for the ad networks' servers behind the two ad SDK stand-ins (GoogleMobileAds.Api and
// AudienceNetwork): every load is answered at once, with fill, or with "No fill" for the placement
// ids listed in the environment variable ADS_NO_FILL (comma separated) or in NoFill.
using System;
using System.Collections.Generic;

namespace AdServerStandIn
{
    public class AdLoadRequest
    {
        public string PlacementId;
        public List<string> TestDevices;
    }

    public static class AdServer
    {
        public static readonly HashSet<string> NoFill = new HashSet<string>();

        /// <summary>
        /// Every load asked for, in order.
        /// </summary>
        public static readonly List<AdLoadRequest> Requests = new List<AdLoadRequest>();

        /// <summary>
        /// The error of a load of the placement, or null when it fills.
        /// </summary>
        public static string Load(string placementId, List<string> testDevices)
        {
            lock (Requests)
            {
                Requests.Add(new AdLoadRequest { PlacementId = placementId, TestDevices = testDevices });
            }
            var listed = (Environment.GetEnvironmentVariable("ADS_NO_FILL") ?? string.Empty).Split(',');
            return NoFill.Contains(placementId) || Array.IndexOf(listed, placementId) >= 0 ? "No fill" : null;
        }
    }
}
