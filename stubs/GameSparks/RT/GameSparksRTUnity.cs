// Stand-in for the GameSparks realtime client (GameSparksRT, GameSparksRTUnity): Connect joins the match's realtime
// session on the loopback services (stubs/Services) at the host, port and access token of the match found; on a later
// frame the session is ready (PeerId set, onReady, then onPlayerConnect for each peer already there), and from then on
// peers connecting and leaving and the packets the others send come on the frame they arrive.
using System;
using System.Diagnostics;
using System.Linq;
using GameSparks.Api.Responses;
using GameSparks.Core;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;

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
        /// <summary>How long the frame after Connect waits for the session's answer (the loopback answers at once).</summary>
        private const int ReadyTimeoutMilliseconds = 5000;

        private FindMatchResponse _session;
        private Action<int> _onPlayerConnect;
        private Action<int> _onPlayerDisconnect;
        private Action<bool> _onReady;
        private Action<RTPacket> _onPacket;
        private ServiceConnection _connection;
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
            Disconnect();
            _connecting = true;
            if (_session?.Host != null && _session.Port > 0)
            {
                _connection = ServiceConnection.Open(_session.Host + ":" + _session.Port);
            }
            if (_connection == null)
            {
                GSClient.Later(() =>
                {
                    if (!_connecting || !this)
                    {
                        return;
                    }
                    _connecting = false;
                    Debug.LogWarning("[GameSparks stand-in] no realtime server: session not ready");
                    _onReady?.Invoke(false);
                });
                return;
            }
            _connection.Send(new JObject { ["@class"] = "rtConnect", ["accessToken"] = _session.AccessToken });
            EngineLoop.LateTick += OnLateTick;
        }

        public void Disconnect()
        {
            _connecting = false;
            PeerId = null;
            if (_connection != null)
            {
                EngineLoop.LateTick -= OnLateTick;
                _connection.Close();
                _connection = null;
            }
        }

        /// <summary>The packet goes to the peers named, or to every other peer; not in a session, it reaches none.</summary>
        public void SendData(int opCode, GameSparksRT.DeliveryIntent intent, RTData data, params int[] targetPlayers)
        {
            if (_connection == null || PeerId == null)
            {
                return;
            }
            var message = new JObject
            {
                ["@class"] = "rtSend",
                ["opCode"] = opCode,
                ["data"] = data?.ToJson() ?? new JObject(),
            };
            if (targetPlayers != null && targetPlayers.Length > 0)
            {
                message["targets"] = new JArray(targetPlayers.Cast<object>().ToArray());
            }
            _connection.Send(message);
        }

        private void OnDestroy() => Disconnect();

        private void OnLateTick()
        {
            ServiceConnection connection = _connection;
            var clock = Stopwatch.StartNew();
            while (connection != null && connection == _connection)
            {
                int wait = _connecting ? ReadyTimeoutMilliseconds - (int)clock.ElapsedMilliseconds : 0;
                if (!connection.TryReceive(out JObject message, wait))
                {
                    break;
                }
                GSClient.Run(() => Receive(message));
            }
            if (connection != null && connection == _connection && (connection.IsClosed || _connecting))
            {
                bool wasReady = PeerId != null || _connecting;
                Debug.LogWarning("[GameSparks stand-in] the realtime server is gone: session not ready");
                Disconnect();
                if (wasReady)
                {
                    GSClient.Run(() => _onReady?.Invoke(false));
                }
            }
        }

        private void Receive(JObject message)
        {
            switch ((string)message["@class"])
            {
                case "rtReady":
                    _connecting = false;
                    if (!((bool?)message["ready"] ?? false))
                    {
                        Disconnect();
                        _onReady?.Invoke(false);
                        return;
                    }
                    PeerId = (int)message["peerId"];
                    _onReady?.Invoke(true);
                    foreach (JToken peer in (JArray)message["peers"] ?? new JArray())
                    {
                        _onPlayerConnect?.Invoke((int)peer);
                    }
                    break;
                case "rtPeer":
                    if ((bool?)message["connected"] ?? false)
                    {
                        _onPlayerConnect?.Invoke((int)message["peerId"]);
                    }
                    else
                    {
                        _onPlayerDisconnect?.Invoke((int)message["peerId"]);
                    }
                    break;
                case "rtPacket":
                    _onPacket?.Invoke(new RTPacket((int)message["opCode"], (int)message["sender"], RTData.FromJson(message["data"] as JObject)));
                    break;
            }
        }
    }
}
