// Stand-in for Steamworks.NET's SteamUser, SteamFriends, SteamMatchmaking, SteamUserStats and SteamRemoteStorage: the
// signed-in user of SteamAPI.Init, lobbies kept as local ids, achievements and cloud files kept in memory.
using System;
using System.Collections.Generic;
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

        /// <summary>There is no overlay to open: the request is logged.</summary>
        public static void ActivateGameOverlay(string pchDialog) => Debug.Log($"[Steam stand-in] no overlay for '{pchDialog}'");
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
            return CallbackDispatcher.Complete(new LobbyCreated_t { m_eResult = EResult.k_EResultOK, m_ulSteamIDLobby = lobbyId });
        }

        public static void LeaveLobby(CSteamID steamIDLobby) => _lobbies.Remove(steamIDLobby.m_SteamID);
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
