/*
 * Stores build configuration as a ScriptableObject asset: chosen DEFINE_TYPE values, company and
 * product names, bundle version, keystore and alias credentials, and the APK output path.
 */
using UnityEngine;

/// <summary>
/// Build Settings
/// </summary>
public class BuildSetting : ScriptableObject
{
    public enum DEFINE_TYPE
    {
        NONE = 0,
        SHOW_FPS,
        ALL_OPEN_MODE,
        ALL_OPEN_STAGE,
        ALL_OPEN_DAILY,
        SHOW_ALL_RESULT,
        SHOW_TUTORIAL,

    }

    public DEFINE_TYPE[] define;

    public string company_name;

    public string product_name;

    public string bundleVersion;

    public string key_store_path;

    public string key_store_passwords;

    public string key_alias_name;

    public string key_alias_pass;

    public string apk_path;
}
