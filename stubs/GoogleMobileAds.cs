// Stand-in for the Google Mobile Ads plugin (not the ad service): a load is answered on a later frame,
// as the service answers later; a banner reports its height once loaded; the host closes an
// interstitial. The last request of each ad can be read back.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
            Debug.Log("MobileAds initialized for " + appId);
        }
    }

    public enum AdPosition
    {
        Top,
        Bottom
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize(50);

        internal readonly int Height;

        AdSize(int height)
        {
            Height = height;
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class AdRequest
    {
        public List<string> TestDevices { get; private set; }
        public Dictionary<string, string> Extras { get; private set; }

        public class Builder
        {
            readonly List<string> testDevices = new List<string>();

            public Dictionary<string, string> Extras { get; } = new Dictionary<string, string>();

            public Builder AddTestDevice(string deviceId)
            {
                testDevices.Add(deviceId);
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest { TestDevices = testDevices, Extras = new Dictionary<string, string>(Extras) };
            }
        }
    }

    public abstract class StandInAd
    {
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
        /// <summary>
        /// OnAdFailedToLoad is never raised here, because every load succeeds. The plugin reports
        /// failed loads through it.
        /// </summary>
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        protected bool loaded;
        bool destroyed;

        public AdRequest LastRequest { get; private set; }

        public void LoadAd(AdRequest request)
        {
            LastRequest = request;
            EngineHost.Later(() =>
            {
                if (!destroyed)
                {
                    loaded = true;
                    Raise(OnAdLoaded);
                }
            });
        }

        protected void Raise(EventHandler<EventArgs> handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        protected void RaiseOpening()
        {
            Raise(OnAdOpening);
        }

        protected void RaiseClosed()
        {
            Raise(OnAdClosed);
        }

        public void Destroy()
        {
            destroyed = true;
            loaded = false;
        }
    }

    public class BannerView : StandInAd
    {
        readonly AdSize size;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            size = adSize;
        }

        public bool IsShown { get; private set; }

        /// <summary>
        /// Returns 50 once loaded, whatever the screen, while the plugin measures the banner in
        /// pixels.
        /// </summary>
        public float GetHeightInPixels()
        {
            return loaded ? size.Height : 0;
        }

        /// <summary>
        /// Both SetPosition overloads do nothing here, whereas in the plugin they move the banner.
        /// </summary>
        public void SetPosition(AdPosition position)
        {
        }

        public void SetPosition(int x, int y)
        {
        }

        public void Show()
        {
            if (!IsShown)
            {
                Debug.Log("Banner shown");
            }
            IsShown = true;
        }

        public void Hide()
        {
            if (IsShown)
            {
                Debug.Log("Banner hidden");
            }
            IsShown = false;
        }
    }

    public class InterstitialAd : StandInAd
    {
        public InterstitialAd(string adUnitId)
        {
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (loaded)
            {
                loaded = false;
                Debug.Log("Interstitial opened");
                RaiseOpening();
            }
        }

        // The player closes the ad.
        public void Close()
        {
            Debug.Log("Interstitial closed");
            RaiseClosed();
        }
    }
}
