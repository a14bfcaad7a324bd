/*
 * Owns the AdMob bottom banner, a larger 320 by 215 bottom banner and one interstitial, with ad
 * unit ids read from the SDKSetting resource. Init must run first: it creates and loads every ad,
 * hides both banners so that Show and Hide only toggle visibility, and reloads the interstitial
 * each time it closes. Release destroys all three and nulls them, after which the other members
 * must not be called until Init runs again.
 */
using UnityEngine;
using System;
using GoogleMobileAds.Api;

public class AdmobManager
{
    BannerView banner;
    BannerView big_banner;
    InterstitialAd interstitial;

    string banner_id;
    string big_banner_id;
    string interstitial_id;

    AdRequest adRequest
    {
        get
        {
            // Builds a fresh request on each access, so Init and every interstitial reload each
            // get their own.
            return new AdRequest.Builder().Build();
        }
    }
    
    public void SetIds()
    {
        SDKSetting setting = Resources.Load<SDKSetting>("SDK/SDKSetting");
        banner_id = setting.Admob_Banner_ID;
        big_banner_id = setting.Admob_Big_Banner_ID;
        interstitial_id = setting.Admob_Interstitial_ID;
    }

    public void Init()
    {
        SetIds();

        banner = new BannerView(banner_id, AdSize.Banner, AdPosition.Bottom);
        banner.LoadAd(adRequest);
        banner.Hide();

        big_banner = new BannerView(big_banner_id, new AdSize(320, 215), AdPosition.Bottom);
        big_banner.LoadAd(adRequest);
        big_banner.Hide();

        interstitial = new InterstitialAd(interstitial_id);
        LoadInterstitial();
        interstitial.OnAdClosed += (object sender, EventArgs args) =>
        {
            // Reloads right after a close so that IsInterstitialLoaded can turn true again for the
            // next show.
            LoadInterstitial();
        };

    }

    public void Release()
    {
        banner.Destroy();
        big_banner.Destroy();
        interstitial.Destroy();

        banner = null;
        big_banner = null;
        interstitial = null;
    }

    void LoadInterstitial()
    {
        interstitial.LoadAd(adRequest);
    }

    public void ShowBanner()
    {
        banner.Show();
    }

    public void HideBanner()
    {
        banner.Hide();
    }

    public void ShowBigBanner()
    {
        big_banner.Show();
    }

    public void HideBigBanner()
    {
        big_banner.Hide();
    }

    public void ShowInterstitial()
    {
        interstitial.Show();
    }

    public bool IsInterstitialLoaded()
    {
        return interstitial.IsLoaded();
    }
}
