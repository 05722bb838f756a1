// Stand-in for Steamworks.NET's SteamUser, SteamFriends, SteamMatchmaking, SteamUserStats and SteamRemoteStorage: the
// signed-in user of SteamAPI.Init, lobbies made as local ids and opened on the Steam service (SteamService), the friends
// dialog inviting every other user online there to the user's open lobby, achievements and cloud files in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Steamworks
{
    public static class SteamUser
    {
        public static CSteamID GetSteamID() => SteamAPI.UserId;
    }

    public static class SteamFriends
    {
        public static string GetPersonaName() => SteamAPI.UserName;

        /// <summary>The stand-in user has no friends list.</summary>
        public static int GetFriendCount(EFriendFlags iFriendFlags) => 0;

        /// <summary>
        /// There is no overlay: the friends dialog invites every other user online on the Steam service to the user's
        /// open lobby (each accepts at once); any other dialog is logged.
        /// </summary>
        public static void ActivateGameOverlay(string pchDialog)
        {
            if (pchDialog == "friends" && SteamMatchmaking.OpenLobby is ulong lobby)
            {
                SteamService.Send(new JObject { ["@class"] = "steamInvite", ["lobbyId"] = lobby.ToString() });
                return;
            }
            Debug.Log($"[Steam stand-in] no overlay for '{pchDialog}'");
        }
    }

    /// <summary>
    /// A lobby's id is 0x0186 (Steam's chat account type) in the top 16 bits, the user's 32-bit account id in the
    /// next 32 and the user's count of created lobbies in the low 16, so two users' lobbies never share an id.
    /// </summary>
    public static class SteamMatchmaking
    {
        private const ulong LobbyIdBase = 0x0186000000000000UL;
        private static readonly HashSet<ulong> _lobbies = new HashSet<ulong>();
        private static ulong _createdLobbies;

        public static SteamAPICall_t CreateLobby(ELobbyType eLobbyType, int cMaxMembers)
        {
            ulong accountId = SteamAPI.UserId.m_SteamID & 0xFFFFFFFFUL;
            ulong lobbyId = LobbyIdBase | (accountId << 16) | (++_createdLobbies & 0xFFFFUL);
            _lobbies.Add(lobbyId);
            SteamService.Send(new JObject { ["@class"] = "steamLobby", ["lobbyId"] = lobbyId.ToString(), ["open"] = true });
            return CallbackDispatcher.Complete(new LobbyCreated_t { m_eResult = EResult.k_EResultOK, m_ulSteamIDLobby = lobbyId });
        }

        public static void LeaveLobby(CSteamID steamIDLobby)
        {
            if (_lobbies.Remove(steamIDLobby.m_SteamID))
            {
                SteamService.Send(new JObject { ["@class"] = "steamLobby", ["lobbyId"] = steamIDLobby.ToString(), ["open"] = false });
            }
        }

        /// <summary>The lobby the user made last and hasn't left; null when none.</summary>
        internal static ulong? OpenLobby => _lobbies.Count > 0 ? _lobbies.Max() : null;
    }

    public static class SteamUserStats
    {
        private static readonly HashSet<string> _achievements = new HashSet<string>();

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = _achievements.Contains(pchName);
            return true;
        }

        public static bool SetAchievement(string pchName)
        {
            _achievements.Add(pchName);
            return true;
        }

        public static bool StoreStats() => true;
    }

    public static class SteamRemoteStorage
    {
        private static readonly Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>();

        public static bool FileWrite(string pchFile, byte[] pvData, int cubData)
        {
            var copy = new byte[cubData];
            Array.Copy(pvData, copy, cubData);
            _files[pchFile] = copy;
            return true;
        }

        public static int FileRead(string pchFile, byte[] pvData, int cubDataToRead)
        {
            if (!_files.TryGetValue(pchFile, out byte[] data))
            {
                return 0;
            }
            int count = Math.Min(cubDataToRead, data.Length);
            Array.Copy(data, pvData, count);
            return count;
        }
    }
}
