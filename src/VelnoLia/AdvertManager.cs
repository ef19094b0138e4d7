using UnityEngine;
using VelnoLia;

namespace VelnoLia
{
    /// <summary>
    /// Ads are always off here. AdvertsEnabled always returns false, and both show methods only log
    /// an error.
    /// </summary>
    public class AdvertManager : MonoBehaviour
    {
        /// <summary>
        /// Success reports whether the rewarded ad completed.
        /// </summary>
        public delegate void RewardedAdCompleted(bool success);


        /// <summary>
        /// Are ads enabled in the current configuration?
        /// </summary>
        public static bool AdvertsEnabled
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Attempt to show an advert; adverts are disabled, so this only logs an error
        /// </summary>
        public static void ShowAd()
        {
            Debug.LogError("Attempt to play advert but UnityAds is not enabled. See docs for how to enable ads");
        }

        /// <summary>
        /// Attempt to show a rewarded advert; adverts are disabled, so this only logs an error
        /// </summary>
        public static void ShowRewardedAd(RewardedAdCompleted callback)
        {
            // The callback is never invoked, so a caller waiting on it never gets a result.
            Debug.LogError("Attempt to play advert but UnityAds is not enabled. See docs for how to enable ads");
        }
    }
}
