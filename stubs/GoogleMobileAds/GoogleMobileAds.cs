// Stand-in for the Google Mobile Ads SDK (namespace GoogleMobileAds.Api): banners show and hide
// and print it; an interstitial is loaded at once and "plays" at once, then reports its close.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);

        public int Width { get; private set; }
        public int Height { get; private set; }

        public AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class BannerView
    {
        readonly string m_id;
        readonly AdSize m_size;
        readonly AdPosition m_position;

        public BannerView(string id, AdSize size, AdPosition position)
        {
            m_id = id;
            m_size = size;
            m_position = position;
        }

        public void LoadAd(AdRequest request)
        {
        }

        public void Show()
        {
            Debug.Log(string.Format("[Ads] banner {0} ({1}x{2}, {3}) shown", m_id, m_size.Width, m_size.Height, m_position));
        }

        public void Hide()
        {
            Debug.Log(string.Format("[Ads] banner {0} hidden", m_id));
        }

        public void Destroy()
        {
        }
    }

    public class InterstitialAd
    {
        readonly string m_id;
        bool m_is_loaded;

        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string id)
        {
            m_id = id;
        }

        public void LoadAd(AdRequest request)
        {
            // Marked loaded at once; the SDK loads over the network and can fail.
            m_is_loaded = true;
        }

        public bool IsLoaded()
        {
            return m_is_loaded;
        }

        public void Show()
        {
            if (!m_is_loaded) return;
            m_is_loaded = false;
            Debug.Log(string.Format("[Ads] interstitial {0} played", m_id));
            // OnAdClosed fires synchronously inside Show, whereas the SDK raises it only after the
            // user closes the ad.
            if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            m_is_loaded = false;
        }
    }
}
