// Stand-in for the Steam client (Steamworks): persona name, in-memory achievements, callbacks.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    /// <summary>The signed-in user's name, from the GAME_STEAM_USER environment variable (default "Player").</summary>
    public static class SteamFriends
    {
        public static string GetPersonaName()
        {
            string user = Environment.GetEnvironmentVariable("GAME_STEAM_USER");
            return string.IsNullOrEmpty(user) ? "Player" : user;
        }
    }

    /// <summary>Achievements kept in memory; achievements maps API name to unlocked.</summary>
    public static class SteamUserStats
    {
        public static readonly Dictionary<string, bool> achievements = new Dictionary<string, bool>();

        public static bool SetAchievement(string pchName)
        {
            achievements[pchName] = true;
            return true;
        }

        /// <summary>False (and achieved false) for an achievement never set.</summary>
        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            return achievements.TryGetValue(pchName, out pbAchieved);
        }
    }

    /// <summary>Sent when the Steam overlay opens or closes.</summary>
    public struct GameOverlayActivated_t { }

    /// <summary>A handler for Steam callbacks of type T; nothing fires them here.</summary>
    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        public static Callback<T> Create(DispatchDelegate func)
        {
            return new Callback<T>();
        }
    }
}
