// Stand-in for UnityEngine.Social (Unity engine): social platform whose sign-in always fails.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {
    public static class Social {
        sealed class LocalUser : ILocalUser {
            public bool authenticated { get { return false; } }

            public void Authenticate(Action<bool> callback) {
                if (callback != null) {
                    callback(false);
                }
            }
        }

        static readonly ILocalUser user = new LocalUser();

        public static ILocalUser localUser { get { return user; } }

        /// <summary>
        /// This always calls back with false; Unity passes back the social platform's result.
        /// </summary>
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) {
            if (callback != null) {
                callback(false);
            }
        }

        public static void ShowAchievementsUI() { }
    }
}
