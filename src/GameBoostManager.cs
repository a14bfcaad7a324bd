using UnityEngine;
using System;
using System.Collections;
using Newtonsoft.Json;

/// <summary>
/// Fetches the game-boost config (ad network order, interstitial interval, in-house ads) from the
/// address in GAMEBOOST_URL, by default the config copied beside the binaries, and fills
/// DataManager.gameboost.
/// </summary>
public class GameBoostManager : MonoBehaviour
{
    const string c_env_url = "GAMEBOOST_URL";

    public void Init()
    {
        // An empty config until the fetch ends, so the ad calls find no network rather than null.
        Singleton<DataManager>.Instance.gameboost.gameboostData = new GameBoostData();

        string url = Environment.GetEnvironmentVariable(c_env_url);
        if (string.IsNullOrEmpty(url))
        {
            url = new Uri(System.IO.Path.Combine(AppContext.BaseDirectory, "GameBoost", "config.json")).AbsoluteUri;
        }
        StartCoroutine(LoadGameBoostData(url));
    }

    IEnumerator LoadGameBoostData(string url)
    {
        WWW www = new WWW(url);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError(string.Format("GameBoost config load failed({0}): {1}", url, www.error));
            yield break;
        }

        GameBoostData data = JsonConvert.DeserializeObject<GameBoostData>(www.text);

        // Each in-house banner is fetched from its address, relative to the config's.
        for (int i = 0, imax = data.androad.Length; i < imax; i++)
        {
            WWW www_img = new WWW(new Uri(new Uri(url), data.androad[i].adimg).AbsoluteUri);
            yield return www_img;

            if (!string.IsNullOrEmpty(www_img.error))
            {
                Debug.LogError(string.Format("GameBoost image load failed({0}): {1}", data.androad[i].adimg, www_img.error));
                continue;
            }

            Texture2D texture = www_img.texture;
            data.androad[i].adimgSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }

        Singleton<DataManager>.Instance.gameboost.gameboostData = data;
    }
}
