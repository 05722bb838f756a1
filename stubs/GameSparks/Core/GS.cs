// Stand-in for the GameSparks client's GS and its connection: no client for the backend is written yet, so a connection
// attempt to the server named by the GAMESPARKS_URL setting (default 127.0.0.1) reports the service not available and a
// request is answered with the error {"error":"timeout"}, each on a later frame of the stand-in frame loop.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GameSparks.Core
{
    public static class GS
    {
        private static Action<bool> _gameSparksAvailable;

        /// <summary>Told whether the service is available; setting it starts a connection attempt.</summary>
        public static Action<bool> GameSparksAvailable
        {
            get => _gameSparksAvailable;
            set
            {
                _gameSparksAvailable = value;
                if (value != null)
                {
                    GSClient.Connect();
                }
            }
        }

        public static void Disconnect() => GSClient.Disconnect();
    }

    /// <summary>The client's side of the backend: connects, sends requests, hands answers back on the frame loop.</summary>
    internal static class GSClient
    {
        private static readonly string _serverUrl = Environment.GetEnvironmentVariable("GAMESPARKS_URL") ?? "127.0.0.1";
        private static List<Action> _nextFrame = new List<Action>();
        private static bool _connecting;

        static GSClient()
        {
            EngineLoop.LateTick += OnLateTick;
        }

        internal static void Connect()
        {
            _connecting = true;
            Later(() =>
            {
                if (!_connecting)
                {
                    return;
                }
                _connecting = false;
                Debug.LogWarning($"[GameSparks stand-in] no client for the server at {_serverUrl}: service not available");
                GS.GameSparksAvailable?.Invoke(false);
            });
        }

        internal static void Disconnect() => _connecting = false;

        /// <summary>Not connected: the request gets no answer, so it times out.</summary>
        internal static void Send(GSData request, Action<GSData> onResponse)
        {
            Later(() => onResponse(new GSData(new JObject { ["error"] = new JObject { ["error"] = "timeout" } })));
        }

        /// <summary>Runs the action on the next frame, after that frame's updates.</summary>
        internal static void Later(Action action) => _nextFrame.Add(action);

        private static void OnLateTick()
        {
            List<Action> due = _nextFrame;
            _nextFrame = new List<Action>();
            foreach (Action action in due)
            {
                action();
            }
        }
    }
}
