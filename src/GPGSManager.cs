using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Sign-in and achievements through the engine's Social service. The sign-in state is kept in
/// PlayerPrefs (DataManager.KEY_GOOGLE_LOGIN_ENABLE), so the next boot signs in again.
/// </summary>
public class GPGSManager : Singleton<GPGSManager>
{
    bool m_is_login = false;

    UnityAction<bool> m_action_login;

    public void Init()
    {
        m_is_login = Social.localUser.authenticated;
    }

    public void SetLoginAction(UnityAction<bool> action_login)
    {
        m_action_login = action_login;
    }

    public void Login()
    {
        Social.localUser.Authenticate(CallBackLogin);
    }

    public void Logout()
    {
        m_is_login = false;
        PlayerPrefs.SetInt(DataManager.KEY_GOOGLE_LOGIN_ENABLE, 0);
    }

    public bool IsLogin()
    {
        return m_is_login && Social.localUser.authenticated;
    }

    /// <summary>
    /// Signs in first when needed; the screen opens only once signed in.
    /// </summary>
    public void ShowAchievement()
    {
        if (IsLogin())
        {
            Social.ShowAchievementsUI();
            return;
        }

        Social.localUser.Authenticate((bool isSuccess) =>
        {
            CallBackLogin(isSuccess);
            if (isSuccess)
            {
                Social.ShowAchievementsUI();
            }
        });
    }

    /// <summary>
    /// Progress is a percentage (0 to 100); nothing is sent while signed out.
    /// </summary>
    public void UnLockAchievement(string achievement_id, double percent)
    {
        if (!IsLogin())
        {
            return;
        }
        Social.ReportProgress(achievement_id, percent, null);
    }

    /// <summary>
    /// One achievement per theme of a mode, e.g. CLASSIC theme 3 is "achievement_classic_03".
    /// </summary>
    public string getAchievementID(MODE_TYPE mode, int theme)
    {
        return string.Format("achievement_{0}_{1:D2}", mode.ToString().ToLower(), theme);
    }

    void CallBackLogin(bool isSuccess)
    {
        m_is_login = isSuccess;
        PlayerPrefs.SetInt(DataManager.KEY_GOOGLE_LOGIN_ENABLE, isSuccess ? 1 : 0);

        if (m_action_login != null)
        {
            m_action_login(isSuccess);
        }
    }
}
