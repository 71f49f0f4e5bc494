// Stand-in for the ad SDK's handle: there is no ad service here. Each call is logged, no ad ever
// loads or shows, and no reward is given: loads answer false, shows call back failure.
using System;
using UnityEngine;

public class ChuanShanJiaHandle : MonoBehaviour
{
    public bool LoadExpressRewardAd(string userId)
    {
        Debug.Log("ChuanShanJiaHandle.LoadExpressRewardAd " + userId + ": no ad");
        return false;
    }

    public void ShowExpressRewardAd(Action<bool> callback)
    {
        Debug.Log("ChuanShanJiaHandle.ShowExpressRewardAd: no ad");
        if (callback != null)
        {
            callback(false);
        }
    }

    public bool LoadFullScreenVideoAd()
    {
        Debug.Log("ChuanShanJiaHandle.LoadFullScreenVideoAd: no ad");
        return false;
    }

    /// <summary>Calls back -1: the video was not shown.</summary>
    public void ShowFullScreenVideoAd(Action<int> callback)
    {
        Debug.Log("ChuanShanJiaHandle.ShowFullScreenVideoAd: no ad");
        if (callback != null)
        {
            callback(-1);
        }
    }

    public void LoadExpressInterstitialAd()
    {
        Debug.Log("ChuanShanJiaHandle.LoadExpressInterstitialAd: no ad");
    }

    public void ShowExpressInterstitialAd()
    {
        Debug.Log("ChuanShanJiaHandle.ShowExpressInterstitialAd: no ad");
    }

    public void LoadExpressBannerAd(bool visible)
    {
        Debug.Log("ChuanShanJiaHandle.LoadExpressBannerAd " + visible + ": no ad");
    }
}

namespace ByteDance.Union
{
    /// <summary>The ad SDK's listener for the "dislike" dialog.</summary>
    public interface IDislikeInteractionListener
    {
    }

    /// <summary>The ad SDK's Java-side callback object wrapping a listener.</summary>
    public sealed class DislikeInteractionCallback : AndroidJavaProxy
    {
        public readonly IDislikeInteractionListener listener;

        public DislikeInteractionCallback(IDislikeInteractionListener listener)
            : base("com.bytedance.sdk.openadsdk.TTAdDislike$DislikeInteractionCallback")
        {
            this.listener = listener;
        }
    }
}
