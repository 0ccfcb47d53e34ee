// Stand-in for the Google Mobile Ads interstitial: a request with a test device loads a test
// ad; Show prints that an interstitial was shown and raises the open and close events.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class AdRequest
    {
        public const string TestDeviceSimulator = "SIMULATOR";

        private AdRequest(List<string> testDevices) { TestDevices = testDevices; }

        public List<string> TestDevices { get; }

        public class Builder
        {
            private readonly List<string> testDevices = new List<string>();

            public Builder AddTestDevice(string deviceId)
            {
                testDevices.Add(deviceId);
                return this;
            }

            public AdRequest Build() { return new AdRequest(testDevices); }
        }
    }

    public class InterstitialAd
    {
        private bool loaded;

        public InterstitialAd(string adUnitId) { AdUnitId = adUnitId; }

        public string AdUnitId { get; }

        public event EventHandler<EventArgs> AdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
        public event EventHandler<EventArgs> AdOpened;
        public event EventHandler<EventArgs> AdClosing;
        public event EventHandler<EventArgs> AdClosed;
        public event EventHandler<EventArgs> AdLeftApplication;

        /// <summary>No ad service is reached: only a test request gets its test ad.</summary>
        public void LoadAd(AdRequest request)
        {
            loaded = request.TestDevices.Count > 0;
            if (loaded) AdLoaded?.Invoke(this, EventArgs.Empty);
            else AdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
        }

        public bool IsLoaded() { return loaded; }

        /// <summary>An interstitial is shown once; it then has to be loaded again.</summary>
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Debug.Log("ad: interstitial " + AdUnitId + " shown");
            AdOpened?.Invoke(this, EventArgs.Empty);
            AdClosing?.Invoke(this, EventArgs.Empty);
            AdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
