// Stand-in for AppAdvisory.Ads (the ads service): no network; every ad reports ready, a shown
// rewarded video completes with success, and shown videos are counted.
using UnityEngine;

namespace AppAdvisory.Ads
{
    /// <summary>One instance of T, created on first use on a GameObject kept across scenes.</summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T s_instance;

        public static T instance
        {
            get
            {
                if (!s_instance)
                {
                    GameObject holder = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(holder);
                    s_instance = holder.AddComponent<T>();
                }
                return s_instance;
            }
        }
    }

    public class AdsManager : Singleton<AdsManager>
    {
        public int VideoAdsShown { get; private set; }
        public int RewardedVideosShown { get; private set; }

        public bool IsReadyInterstitial()
        {
            return true;
        }

        public bool IsReadyVideoAds()
        {
            return true;
        }

        public bool IsReadyRewardedVideo()
        {
            return true;
        }

        public void ShowInterstitial()
        {
        }

        public void ShowVideoAds()
        {
            VideoAdsShown++;
        }

        /// <summary>The video is watched to its end: success is called back with true.</summary>
        public void ShowRewardedVideo(System.Action<bool> success)
        {
            RewardedVideosShown++;
            if (success != null)
            {
                success(true);
            }
        }
    }
}
