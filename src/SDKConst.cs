/// <summary>
/// Holds fixed identifiers shared across the program: platform codes, the game name, channel
/// labels, package names, per-channel SDK switch lists and file names.
/// </summary>
public static class SDKConst
{
    //渠道号 -> SDK事件里归类使用（先简化吧：只有PLATFORM_AND）
    public const int PLATFORM_IOS = 1;
    public const int PLATFORM_AND = 2;

    //游戏名
    public const string GameName = "Gear:治愈齿轮";

    //打点-渠道名
    public const string CHANNEL_STR_TAPTAP = "TapTap";
    public const string CHANNEL_STR_GOOGLE = "Google";

    //游戏安卓的包名
    public const string PNAME_ANDROID_TAPTAP = "com.peldetro.gear";
    public const string PNAME_IOS_APPSTORE = "com.peldetro.game.gear"; //没错不太一样..

    //渠道SDK开关
    public static string SWITCH_ANDROID_TAPTAP = "SDK_UMENG_ANALYTICS;SDK_TAPTAP;SDK_CSJ";
    public static string SWITCH_ANDROID_GOOGLE = "SDK_UMENG_ANALYTICS;SDK_GOOGLE";
    public static string SWITCH_STEAM = "SDK_STEAM";

    //打包用配置文件名
    public static string FILENAME_ANDROID_TAPTAP = "TapTap";
    public static string FILENAME_ANDROID_GOOGLE = "Google";
}
