// Stand-ins for the ad, analytics, share, IAP and DragonBones SDKs: calls are only logged, ads play to the end, no skeleton is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class IronSource
{
    public static IronSource Agent { get; } = new IronSource();

    public void showRewardedVideo()
    {
        Debug.Log("IronSource: rewarded video shown");
        IronSourceEvents.VideoWatched();
    }

    // No interstitial is ever loaded.
    public bool isInterstitialReady()
    {
        return false;
    }

    public void showInterstitial()
    {
        Debug.Log("IronSource: interstitial requested");
    }
}

public static class IronSourceEvents
{
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action onRewardedVideoAdClosedEvent;

    internal static void VideoWatched()
    {
        onRewardedVideoAdRewardedEvent?.Invoke(new IronSourcePlacement());
        onRewardedVideoAdClosedEvent?.Invoke();
    }
}

public class IronSourcePlacement
{
}

public class YAdsController : MonoBehaviour
{
    public static void ShowInsert(int type, string placement)
    {
        Debug.Log("YAds: interstitial " + type + " " + placement);
    }

    public static void ShowBanner()
    {
        Debug.Log("YAds: banner");
    }
}

public static class AppsFlyer
{
    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        Debug.Log("AppsFlyer: " + eventName + " " + (eventValues == null ? "" : string.Join(", ", eventValues)));
    }
}

public class NativeShare
{
    string file;

    public NativeShare AddFile(string filePath)
    {
        file = filePath;
        return this;
    }

    public void Share()
    {
        Debug.Log("NativeShare: sharing " + file);
    }
}

namespace UnityEngine.Purchasing
{
    public class ProductMetadata
    {
        public string isoCurrencyCode;
        public decimal localizedPrice;
    }
}

namespace DragonBones
{
    public class UnityArmatureComponent : MonoBehaviour
    {
        // Not serialized: every component, copies included, starts with its own fresh objects.
        public Animation animation { get; } = new Animation();
        public Armature armature { get; } = new Armature();
    }

    public class Animation
    {
        public string lastAnimationName;

        public void Play(string animationName, int playTimes = -1)
        {
            lastAnimationName = animationName;
        }
    }

    public class Armature
    {
        public bool flipX;
    }
}
