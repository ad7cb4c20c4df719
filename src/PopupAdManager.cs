/*
 * Shows interstitial ads on at most every other request, preferring a cached Chartboost ad over
 * AdMob, and keeps both caches filled; every method does nothing once ads are removed.
 */
using UnityEngine;

public class PopupAdManager
{
    public static void Init()
    {
        if (Globals.hasRemoveAds)
            return;
        
        TPChartboostManager.CacheInterstitial(true);
    }

    public static void CacheCBInterstitial()
    {
        if (Globals.hasRemoveAds)
            return;
        
        TPChartboostManager.CacheInterstitial(false);
    }

    public static void CacheAdmobInterstitial()
    {
        if (Globals.hasRemoveAds)
            return;
        
        if (!Globals.isAdmobCached)
        {
            TPAdmobManager.RequestInterstitial(false);
        }
    }

    public static void ShowPopupAd()
    {
        if (Globals.hasRemoveAds)
            return;
        
        // A skipped call re-arms the flag and only recaches, while a shown ad clears it, so calls
        // alternate show, skip, show. If no ad is cached, the flag stays set.
        if (!Globals.shouldDisplayAd)
        {
            Globals.shouldDisplayAd = true;
            CacheCBInterstitial();
            CacheAdmobInterstitial();
            return;
        }

        if (TPChartboostManager.HasCachedInterstitial())
        {
            TPChartboostManager.DisplayAd();
            Globals.shouldDisplayAd = false;
        }
        else if (Globals.isAdmobCached)
        {
            TPAdmobManager.ShowInterstitial();
            Globals.shouldDisplayAd = false;
        }
        
        CacheCBInterstitial();
        
        if (!Globals.isAdmobCached)
        {
            CacheAdmobInterstitial();
        }
    }
}
