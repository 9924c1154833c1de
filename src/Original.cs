/*
 * A store-link panel. Enabling it notifies SDKManager. Each button passes an int that is cast to
 * Setting.TargetUrlType, which picks one store page; the page is opened with Application.OpenURL
 * after an SDK notification for that store.
 */
using UnityEngine;

public class Original : MonoBehaviour
{
    void OnEnable()
    {
        SDKManager.ShowOriginalUI();
    }

    public void ClickToUrl(int value)
    {
        GameInfo.PlayClickAudio();
        // The button's int must match the enum's numbering. Values with no matching case fall to
        // default and open the initial link, with no SDK notification.
        Setting.TargetUrlType urlType = (Setting.TargetUrlType)value;
        string url = "https://store.steampowered.com/app/1054770/Gear/";
        switch (urlType)
        {
            case Setting.TargetUrlType.steam:
                url = "https://store.steampowered.com/app/1054770/Gear/";
                SDKManager.JumpToSteam();
                break;
            case Setting.TargetUrlType.appstore:
                url = "https://apps.apple.com/cn/app/id1438694210";
                SDKManager.JumpToAppstore();
                break;
            case Setting.TargetUrlType.googleplay:
                url = "https://play.google.com/store/apps/details?id=com.peldetro.gear";
                SDKManager.JumpToGoogle();
                break;
            case Setting.TargetUrlType.taptap:
                url = "https://www.taptap.com/app/145358";
                SDKManager.JumpToTapTap();
                break;
            default:
                break;
        }

        // Logs the raw button value.
        print(string.Empty + value);

        if (!string.IsNullOrEmpty(url))
        {
            Application.OpenURL(url);
        }
    }
}
