// Stand-in for the game's ad service (not rebuilt): shows nothing, and has a rewarded video ready
// only when a test's own call says so.
using UnityEngine;

public class Telmevel_Ads : MonoBehaviour {
    public static Telmevel_Ads instance;
    bool videoReady;
    public int interstitialCalls;

    void Awake() {
        instance = this;
    }
    public void ShowIntersialAD_admob() {
        interstitialCalls++;
        Debug.Log("interstitial ad: none shown (ad service stand-in)");
    }
    public bool IsRewardedVideoAvailable() {
        return videoReady;
    }
    /// <summary>For tests only.</summary>
    public void SetVideoReadyForTest(bool ready) {
        videoReady = ready;
    }
    /// <summary>The video counts as watched to the end: the reward is given and the video is used up.</summary>
    public void ShowRewardedVideoAd() {
        videoReady = false;
        gamecntroler.instance.gunRefill();
    }
}
