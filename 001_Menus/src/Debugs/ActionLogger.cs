/*
 * Keeps an in-memory, per-player history of game events and turns it into readable text. Log adds
 * an entry to the list for the player's Id, creating the list on first use, and each entry records
 * the local time when it is created. GetLog joins one player's entries under a header. Nothing in
 * this class removes entries, so a history grows for as long as the process runs.
 */
using System;
using System.Collections.Generic;
using Events;
using Players;

namespace Debugs
{
    public static class ActionLogger
    {
        /// <summary>
        /// Keyed by player Id rather than by the Player object, so any Player instance with the
        /// same Id shares one history; entries stay in the order they were logged.
        /// </summary>
        private static readonly Dictionary<string, List<LogEntry>> Logs = new Dictionary<string, List<LogEntry>>();

        public static void Log(Player player, GameEvent gameEvent, string message = null)
        {
            if (!Logs.ContainsKey(player.Id))
            {
                Logs.Add(player.Id, new List<LogEntry>());
            }

            var log = new LogEntry(gameEvent, player.Name, message);
            Logs[player.Id].Add(log);
        }

        public static string GetLog(Player player)
        {
            if (!Logs.ContainsKey(player.Id))
            {
                return $"Player with id {player.Id} does not have a log";
            }

            // The header uses the player's current name, while each entry keeps the name the
            // player had when it was logged.
            string log = $"Log for {player.Name}\n";
            var logList = Logs[player.Id];
            for (int i = 0; i < logList.Count; i++)
            {
                log += $"{logList[i]}\n";
            }

            return log;
        }

        private class LogEntry
        {
            private readonly DateTime _time;
            private readonly string _playerName;
            private readonly GameEvent _gameEvent;
            private readonly string _message;

            public LogEntry(GameEvent gameEvent, string player, string message)
            {
                // The timestamp is taken when the entry is built, which is the moment Log is
                // called.
                _time = DateTime.Now;
                _gameEvent = gameEvent;
                _message = message;
                _playerName = player;
            }

            /// <summary>
            /// Produces two lines, for example "[ Player: {name} ]" then "[14:05:09] {message}
            /// &gt;&gt; With failure and event message: {event message}.", and leaves out the
            /// message parts that are null.
            /// </summary>
            public override string ToString()
            {
                string log = $"[ Player: {_playerName} ]\n";
                log += $"[{_time.ToString("HH:mm:ss")}] ";
                if (_message != null)
                {
                    log += $"{_message} >> ";
                }

                if (_gameEvent.Successful)
                {
                    log += "With success";
                }
                else
                {
                    log += "With failure";
                }

                if (_gameEvent.Message != null)
                {
                    log += $" and event message: {_gameEvent.Message}";
                }

                log += ".";
                return log;
            }
        }
    }
}
