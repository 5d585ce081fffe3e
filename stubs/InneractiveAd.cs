// Plain stand-in for Inneractive's ad SDK for Windows Phone, which no package serves: the members that
// MainPage calls, showing no ad. Only the phone app compiles it.
using System.Collections.Generic;
using System.Windows.Controls;

namespace InneractiveAdSDK
{
    public class InneractiveAd
    {
        public enum IaAdType { IaAdType_Banner }

        public enum IaOptionalParams { }

        /// <summary>
        /// The body is empty, so no ad is shown, unlike the real SDK.
        /// </summary>
        public static void DisplayAd(string appId, IaAdType adType, Grid adGrid, int reloadTime,
            Dictionary<IaOptionalParams, string> optionalParams)
        {
        }
    }
}
