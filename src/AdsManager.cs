using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DranoVel;

/// <summary>
/// This scipts manage the placing of our ads
/// </summary>
public class AdsManager : MonoBehaviour
{
    public bool hasInterstitial;

    [SerializeField] GameObject _showInterstitialButton;
    public int _rewardType;

    public static AdsManager instance;

    void Awake()
    {
        // The first AdsManager persists across scenes; later copies destroy themselves.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }

        DontDestroyOnLoad(this.gameObject);
    }

    public void SetRewardType(int value)
    {
        _rewardType = value;
    }

    public bool IsInterstitialReady()
    {
        bool check = false;

        // Ready when either AdMob has an interstitial or Chartboost reports a rewarded video.
        if (AdmobManager.instance.ad.isInterstitialReady())
        {
            check = true;
        }

        //also check the chartboost ad
        if (ChartboostAds.instance.hasRewardedVideo)
        {
            check = true;
        }

        return check;
    }

    public void ShowInterstitial()
    {

        StartCoroutine(OnShowInterstitial());

    }

    IEnumerator OnShowInterstitial()
    {
        //wait until the interstitial is ready to be show, and keep requesting
        while (IsInterstitialReady().Equals(false))
        {
            ChartboostAds.instance.CacheInterstitial();

            yield return null;
        }

        //if chartboost has an ad available, show its interstitial
        if (ChartboostAds.instance.hasRewardedVideo)
        {
            ChartboostAds.instance.ShowInterstitial();
        }
        //otherwise, show the admob interstitial
        else if (AdmobManager.instance.ad.isInterstitialReady())
        {
            AdmobManager.instance.ad.showInterstitial();
        }
    }
}
