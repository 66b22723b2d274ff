// Stand-in for the AdMob plug-in, written from this game's calls (not the plug-in's source). An ad
// service is not rebuilt: every call is logged, banners are only remembered by name, and there is
// never an interstitial to show, so isInterstitialReady stays false and no ad event is raised.
using System.Collections.Generic;
using UnityEngine;

namespace admob
{
    public delegate void AdmobEventHandler(string eventName, string msg);

    public class Admob
    {
        static Admob instance;
        readonly HashSet<string> banners = new HashSet<string>();

        public static Admob Instance() => instance ??= new Admob();

        /// <summary> The banners on screen, by name. </summary>
        public IReadOnlyCollection<string> ShownBanners => banners;

        // Never raised: the stand-in has no ad to load, open or close.
#pragma warning disable CS0067
        public event AdmobEventHandler interstitialEventHandler;
#pragma warning restore CS0067

        public void initAdmob(string bannerId, string interstitialId) => Debug.Log("Admob initAdmob " + bannerId + " " + interstitialId);

        public void setGender(int gender) => Debug.Log("Admob setGender " + gender);

        public void showBannerRelative(AdSize size, int position, int marginY, string instanceName)
        {
            banners.Add(instanceName);
            Debug.Log("Admob showBannerRelative " + size.Name + " " + position + " " + instanceName);
        }

        public void removeBanner(string instanceName)
        {
            banners.Remove(instanceName);
            Debug.Log("Admob removeBanner " + instanceName);
        }

        public void loadInterstitial() => Debug.Log("Admob loadInterstitial: no fill");

        public bool isInterstitialReady() => false;

        public void showInterstitial() => Debug.Log("Admob showInterstitial: none ready");
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize("SmartBanner");

        public string Name { get; }

        AdSize(string name) { Name = name; }
    }

    public static class AdPosition
    {
        public const int TOP_CENTER = 1;
    }

    public static class AdmobGender
    {
        public const int MALE = 1;
    }

    public static class AdmobEvent
    {
        public const string onAdLoaded = "onAdLoaded";
        public const string onAdOpened = "onAdOpened";
        public const string onAdClosed = "onAdClosed";
    }
}
