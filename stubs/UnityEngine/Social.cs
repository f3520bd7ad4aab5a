// Stand-in for the Unity engine (UnityEngine, UnityEngine.SocialPlatforms): the platform's sign-in and achievements.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>The player signed in to the platform's game service.</summary>
    public interface ILocalUser
    {
        /// <summary>True once signed in.</summary>
        bool authenticated { get; }

        /// <summary>Tries to sign in and answers whether it worked.</summary>
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    /// <summary>The platform's game service. There is no account service on this machine: the user is never signed in.</summary>
    public static class Social
    {
        private sealed class LocalUser : ILocalUser
        {
            public bool authenticated => false;

            public void Authenticate(Action<bool> callback)
            {
                Console.WriteLine("Social: sign-in is not available");
                callback?.Invoke(false);
            }
        }

        /// <summary>The local player.</summary>
        public static ILocalUser localUser { get; } = new LocalUser();

        /// <summary>Shows the achievements screen: writes that it would.</summary>
        public static void ShowAchievementsUI() => Console.WriteLine("Social: ShowAchievementsUI");
    }
}
