using UnityEngine;

namespace Steamworks.NET
{
    /// <summary>
    /// Used to test Steamworks API
    /// </summary>
    public class SteamTester : MonoBehaviour
    {
        private void Start()
        {
            if (!SteamManager.Initialized) return;
            
            Debug.Log(SteamFriends.GetFriendCount(EFriendFlags.k_EFriendFlagAll));
        }
    }
}
