using UnityEngine;

/// <summary>
/// The ad networks' ids, read from Resources/SDK/SDKSetting.
/// </summary>
public class SDKSetting : ScriptableObject
{
    public string Admob_Banner_ID;
    public string Admob_Big_Banner_ID;
    public string Admob_Interstitial_ID;
    public string Vungle_Adroid_App_ID;
    public string AppLovin_SDK_Key;
}
