// Stand-in for the GameSparks client's GS and its connection to the backend: the loopback services (stubs/Services) at
// the GAMESPARKS_URL setting. A connection attempt reports on the next frame whether the service is available; each
// request goes out at once and its answer (or {"error":"timeout"} when the service doesn't answer) comes on the next
// frame; the backend's messages (MatchFound, ...) go to their listeners on the frame they arrive.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using GameSparks.Api.Messages;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;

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
        /// <summary>How long a frame waits for the answers owed to requests of earlier frames (the loopback answers at once).</summary>
        private const int AnswerTimeoutMilliseconds = 5000;
        private static List<Action> _nextFrame = new List<Action>();
        private static readonly Dictionary<string, Action<GSData>> _pending = new Dictionary<string, Action<GSData>>();
        private static ServiceConnection _connection;
        private static bool _connecting;
        private static int _lastRequestId;

        static GSClient()
        {
            EngineLoop.LateTick += OnLateTick;
        }

        internal static void Connect()
        {
            _connecting = true;
            if (_connection == null || _connection.IsClosed)
            {
                _connection = ServiceConnection.Open(ServiceConnection.ServerAddress);
            }
            bool available = _connection != null;
            Later(() =>
            {
                if (!_connecting)
                {
                    return;
                }
                _connecting = false;
                if (!available)
                {
                    Debug.LogWarning($"[GameSparks stand-in] no server at {ServiceConnection.ServerAddress}: service not available");
                }
                GS.GameSparksAvailable?.Invoke(available);
            });
        }

        internal static void Disconnect()
        {
            _connecting = false;
            _connection?.Close();
            _connection = null;
            _pending.Clear();
        }

        internal static void Send(GSData request, Action<GSData> onResponse)
        {
            if (_connection == null || _connection.IsClosed)
            {
                Later(() => onResponse(TimeoutError()));
                return;
            }
            string requestId = (++_lastRequestId).ToString();
            var message = (JObject)request.Object.DeepClone();
            message["requestId"] = requestId;
            _pending[requestId] = onResponse;
            _connection.Send(message);
        }

        /// <summary>Runs the action on the next frame, after that frame's updates.</summary>
        internal static void Later(Action action) => _nextFrame.Add(action);

        private static GSData TimeoutError() => new GSData(new JObject { ["error"] = new JObject { ["error"] = "timeout" } });

        private static void OnLateTick()
        {
            List<Action> due = _nextFrame;
            _nextFrame = new List<Action>();
            foreach (Action action in due)
            {
                Run(action);
            }
            ServiceConnection connection = _connection;
            if (connection == null)
            {
                return;
            }
            // the answers owed to requests sent before this frame's end: waited for, so each comes on the next frame
            var owed = new HashSet<string>(_pending.Keys);
            var clock = Stopwatch.StartNew();
            while (connection == _connection)
            {
                int wait = owed.Count > 0 ? AnswerTimeoutMilliseconds - (int)clock.ElapsedMilliseconds : 0;
                if (!connection.TryReceive(out JObject message, wait))
                {
                    break;
                }
                if ((string)message["requestId"] is string requestId)
                {
                    owed.Remove(requestId);
                }
                Dispatch(message);
            }
            if (connection != _connection)
            {
                return;
            }
            if (connection.IsClosed)
            {
                Debug.LogWarning("[GameSparks stand-in] the server closed the connection: service not available");
                _connection = null;
                owed.UnionWith(_pending.Keys);
            }
            foreach (string requestId in owed)
            {
                if (_pending.Remove(requestId, out Action<GSData> onResponse))
                {
                    Run(() => onResponse(TimeoutError()));
                }
            }
            if (_connection == null)
            {
                Run(() => GS.GameSparksAvailable?.Invoke(false));
            }
        }

        /// <summary>An answer goes to its request's callback, a message to its type's listener.</summary>
        private static void Dispatch(JObject message)
        {
            var data = new GSData(message);
            if ((string)message["requestId"] is string requestId)
            {
                if (_pending.Remove(requestId, out Action<GSData> onResponse))
                {
                    Run(() => onResponse(data));
                }
                return;
            }
            switch ((string)message["@class"])
            {
                case ".MatchFoundMessage":
                    Run(() => MatchFoundMessage.Listener?.Invoke(new MatchFoundMessage(data)));
                    break;
                case ".MatchNotFoundMessage":
                    Run(() => MatchNotFoundMessage.Listener?.Invoke(new MatchNotFoundMessage(data)));
                    break;
                case ".MatchUpdatedMessage":
                    Run(() => MatchUpdatedMessage.Listener?.Invoke(new MatchUpdatedMessage(data)));
                    break;
            }
        }

        /// <summary>A callback that throws is logged, as Unity logs it, and the others still run.</summary>
        internal static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
