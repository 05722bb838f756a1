// Stand-in for the GameSparks realtime client (GameSparksRT, GameSparksRTUnity): no realtime client is written yet, so
// Connect reports the session not ready on a later frame and sent packets reach no peer.
using System;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;

namespace GameSparks.RT
{
    public static class GameSparksRT
    {
        public enum DeliveryIntent
        {
            RELIABLE,
        }
    }

    public class GameSparksRTUnity : MonoBehaviour
    {
        private FindMatchResponse _session;
        private Action<int> _onPlayerConnect;
        private Action<int> _onPlayerDisconnect;
        private Action<bool> _onReady;
        private Action<RTPacket> _onPacket;
        private bool _connecting;

        /// <summary>This peer's id in the session; null while not in one.</summary>
        public int? PeerId { get; private set; }

        public void Configure(FindMatchResponse response, Action<int> onPlayerConnect, Action<int> onPlayerDisconnect,
            Action<bool> onReady, Action<RTPacket> onPacket)
        {
            _session = response;
            _onPlayerConnect = onPlayerConnect;
            _onPlayerDisconnect = onPlayerDisconnect;
            _onReady = onReady;
            _onPacket = onPacket;
        }

        public void Connect()
        {
            _connecting = true;
            GSClient.Later(() =>
            {
                if (!_connecting || !this)
                {
                    return;
                }
                _connecting = false;
                Debug.LogWarning("[GameSparks stand-in] no realtime client: session not ready");
                _onReady?.Invoke(false);
            });
        }

        public void Disconnect()
        {
            _connecting = false;
            PeerId = null;
        }

        /// <summary>Not in a session: the packet reaches no peer.</summary>
        public void SendData(int opCode, GameSparksRT.DeliveryIntent intent, RTData data, params int[] targetPlayers)
        {
        }
    }
}
