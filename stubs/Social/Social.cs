// Stand-in for the engine's sign-in and achievements service (UnityEngine.Social): sign-in
// succeeds; ReportProgress and ShowAchievementsUI print what they got.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                Debug.Log("[Social] signed in");
                if (callback != null) callback(true);
            }
        }

        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ReportProgress(string achievement_id, double progress, Action<bool> callback)
        {
            Debug.Log(string.Format("[Social] progress {0}: {1}", achievement_id, progress));
            // The callback reports only whether Authenticate has run; nothing is sent to any
            // platform.
            if (callback != null) callback(localUser.authenticated);
        }

        public static void ShowAchievementsUI()
        {
            Debug.Log("[Social] achievements screen shown");
        }
    }
}
