// Stand-in for Rewired.ReInput: player 0's actions, pressed by the console (press) or tests, or bound to a mouse button.
// Stand-in-only: Actions (action names to ids) and MouseButtons (action ids to mouse buttons), filled by the start as
// the Input Manager asset did, and Press.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        private static readonly HashSet<int> _down = new HashSet<int>();
        private static readonly HashSet<int> _next = new HashSet<int>();

        static ReInput()
        {
            EngineLoop.LateTick += OnLateTick;
        }

        public static PlayerHelper players { get; } = new PlayerHelper();

        /// <summary>Stand-in only: the Input Manager's action names and their ids.</summary>
        public static Dictionary<string, int> Actions { get; } = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Stand-in only: the Input Manager's mouse bindings, action id to mouse button (0 left, 1 right).</summary>
        public static Dictionary<int, int> MouseButtons { get; } = new Dictionary<int, int>();

        /// <summary>Stand-in only: the action's button is down for the next frame only.</summary>
        public static void Press(int actionId)
        {
            if (EngineLoop.InFrame)
            {
                _next.Add(actionId);
            }
            else
            {
                _down.Add(actionId);
            }
        }

        internal static bool IsDown(int actionId) =>
            _down.Contains(actionId) || MouseButtons.TryGetValue(actionId, out int button) && Input.GetMouseButtonDown(button);

        /// <summary>Any action, key or mouse button: the keyboard and mouse are Rewired's controllers too.</summary>
        internal static bool AnyDown => _down.Count > 0 || Input.anyKeyDown;

        private static void OnLateTick()
        {
            _down.Clear();
            _down.UnionWith(_next);
            _next.Clear();
        }

        public sealed class PlayerHelper
        {
            private readonly Dictionary<int, Player> _players = new Dictionary<int, Player>();

            public Player GetPlayer(int playerId)
            {
                if (!_players.TryGetValue(playerId, out var player))
                {
                    player = new Player(playerId);
                    _players[playerId] = player;
                }
                return player;
            }
        }
    }
}
