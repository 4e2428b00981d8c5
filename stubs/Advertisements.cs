// Stand-in for the ad service: prints the ad it would show or hide.
using System;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static void ShowInterstitial() => Console.WriteLine("Ad: interstitial shown");
        public static void ShowBanner() => Console.WriteLine("Ad: banner shown");
        public static void HideBanner() => Console.WriteLine("Ad: banner hidden");
    }
}
