// Stand-in for Steamworks.NET's SteamAPI, SteamClient, Packsize and DllCheck: no Steam client or native library here;
// Init signs in the user named by the STEAM_USER setting, "ID:NAME" (e.g. "76561197960265729:Alice") or just "NAME",
// whose id is then 76561197960265728 + the name's 32-bit FNV-1a hash; unset or empty, the user is "Player". The user
// goes online on the Steam service of the loopback services (SteamService) when they run.
using System;
using System.Text;

namespace Steamworks
{
    public struct AppId_t
    {
        public static readonly AppId_t Invalid;
    }

    public delegate void SteamAPIWarningMessageHook_t(int nSeverity, StringBuilder pchDebugText);

    public static class SteamAPI
    {
        private const ulong IndividualAccountBase = 76561197960265728UL;

        internal static CSteamID UserId { get; private set; }
        internal static string UserName { get; private set; }

        /// <summary>There is no app to restart: the stand-in is the only launcher.</summary>
        public static bool RestartAppIfNecessary(AppId_t unOwnAppId) => false;

        public static bool Init()
        {
            string user = Environment.GetEnvironmentVariable("STEAM_USER");
            if (string.IsNullOrWhiteSpace(user))
            {
                user = "Player";
            }
            int colon = user.IndexOf(':');
            if (colon > 0 && ulong.TryParse(user.Substring(0, colon), out ulong id))
            {
                UserName = user.Substring(colon + 1);
                UserId = new CSteamID { m_SteamID = id };
            }
            else
            {
                UserName = user;
                UserId = new CSteamID { m_SteamID = IndividualAccountBase + Fnv1A(user) };
            }
            SteamService.Connect();
            return true;
        }

        public static void RunCallbacks()
        {
            CallbackDispatcher.Run();
            SteamService.Run();
        }

        public static void Shutdown()
        {
            SteamService.Disconnect();
            UserId = default;
            UserName = null;
        }

        private static uint Fnv1A(string text)
        {
            uint hash = 2166136261;
            foreach (byte b in Encoding.UTF8.GetBytes(text))
            {
                hash = (hash ^ b) * 16777619;
            }
            return hash;
        }
    }

    public static class SteamClient
    {
        /// <summary>There is no native library to warn: the hook is never called.</summary>
        public static void SetWarningMessageHook(SteamAPIWarningMessageHook_t pFunction)
        {
        }
    }

    /// <summary>The struct packing check of the native library: there is no native library to differ.</summary>
    public static class Packsize
    {
        public static bool Test() => true;
    }

    /// <summary>The native binaries' version check: there are no native binaries to differ.</summary>
    public static class DllCheck
    {
        public static bool Test() => true;
    }
}
