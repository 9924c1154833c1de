// Stand-in for the reward-video ad SDK's component (not the SDK itself): no ad is fetched or
// shown. A loaded ad plays at once when shown and reports each step back to SDKManager.
using UnityEngine;

public class CSJExample : MonoBehaviour
{
    private bool adReadyFlag;

    public void LoadRewardAd()
    {
        adReadyFlag = true;
        SDKManager.CSJRewardLoadFinish();
    }

    /// <summary>
    /// Does nothing until an ad is loaded; after the video it loads the next one.
    /// </summary>
    public void ShowRewardAd()
    {
        if (!adReadyFlag)
        {
            return;
        }
        adReadyFlag = false;
        SDKManager.CSJRewardShow();
        SDKManager.CSJRewardVerify();
        SDKManager.CSJRewardComplete();
        SDKManager.CSJRewardClose();
        LoadRewardAd();
    }
}
