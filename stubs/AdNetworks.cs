// Stand-in for the AdMob and Chartboost ad networks, which can't be had here: ads are always
// ready and "showing" one prints an Ad: line. A watched rewarded video pays through the game's
// own handlers, as the network's completion callback does.
using System;
using UnityEngine;

namespace DranoVel
{
    public class AdmobManager : MonoBehaviour
    {
        public static AdmobManager instance;
        public Interstitial ad = new Interstitial();

        public class Interstitial
        {
            public bool isInterstitialReady()
            {
                return true;
            }

            public void showInterstitial()
            {
                Console.WriteLine("Ad: AdMob interstitial");
            }
        }

        void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Destroy(gameObject);
            }

            DontDestroyOnLoad(gameObject);
        }
    }

    public class ChartboostAds : MonoBehaviour
    {
        public static ChartboostAds instance;
        public bool hasRewardedVideo;
        // The reward the ad network is set to pay for a watched video.
        [SerializeField] private int rewardCoins = 100;

        void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Destroy(gameObject);
            }

            DontDestroyOnLoad(gameObject);
        }

        void Start()
        {
            CacheRewarded();
        }

        public void CacheRewarded()
        {
            hasRewardedVideo = true;
            if (UIManager.Instance != null)
            {
                UIManager.Instance.OnCachingRewarded();
            }
        }

        public void ShowRewarded()
        {
            if (!hasRewardedVideo)
            {
                return;
            }

            Console.WriteLine("Ad: rewarded video");
            hasRewardedVideo = false;
            // The video was watched to the end: the network's completion callback.
            UIManager.Instance.HandleRewardCoinsAfterWatchAd(rewardCoins);
            UIManager.Instance.DailyRewardBtn();
        }

        public void CacheInterstitial()
        {
            // Interstitials are cached at once here; nothing to wait for.
        }

        public void ShowInterstitial()
        {
            Console.WriteLine("Ad: Chartboost interstitial");
        }
    }
}
