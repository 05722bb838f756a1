/*
 * Keeps a roster of players in three collections that must stay in step: a list that holds their
 * order, a dictionary keyed by string Id and a dictionary keyed by PeerId. Every add, replace or
 * remove updates all three. Because Dictionary.Add is used, a duplicate Id or PeerId throws.
 * Lookups and RemovePlayer throw KeyNotFoundException for an unknown key, so callers can check
 * first with HasPlayerWithId or HasPlayerWithPeerId.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Players
{
    public class PlayerShepherd : MonoBehaviour
    {
        private readonly List<Player> _players = new List<Player>();

        private readonly Dictionary<string, Player> _playerDict = new Dictionary<string, Player>();

        private readonly Dictionary<int, Player> _playerPeerIdDict = new Dictionary<int, Player>();

        public void AddPlayer(Player player)
        {
            _players.Add(player);
            _playerDict.Add(player.Id, player);
            _playerPeerIdDict.Add(player.PeerId, player);
        }

        public void SetPlayers(List<Player> players)
        {
            // Clearing first lets the new list fully replace the old roster. It also stops old
            // keys from clashing with the incoming ones.
            Clear();
            _players.AddRange(players);
            foreach (var player in players)
            {
                _playerDict.Add(player.Id, player);
                _playerPeerIdDict.Add(player.PeerId, player);
            }
        }

        public bool HasPlayerWithId(string id)
        {
            return _playerDict.ContainsKey(id);
        }

        public bool HasPlayerWithPeerId(int peerId)
        {
            return _playerPeerIdDict.ContainsKey(peerId);
        }

        public void RemovePlayer(string id)
        {
            _players.Remove(_playerDict[id]);
            // The PeerId is read through _playerDict here, so the Id entry is removed only after
            // this step.
            _playerPeerIdDict.Remove(_playerDict[id].PeerId);
            _playerDict.Remove(id);
            
            // Renumbers Order to match the list index after a removal. For example, removing the
            // player at index 1 of 3 turns the former index 2 into Order 1.
            for (int i = 0; i < _players.Count; i++)
            {
                _players[i].Order = i;
            }
        }

        public Player GetPlayer(string id)
        {
            return _playerDict[id];
        }

        public Player GetPlayerByPeerId(int peerId)
        {
            return _playerPeerIdDict[peerId];
        }

        public List<Player> GetPlayers()
        {
            // Returns a copy, so callers can reorder or change the list without touching the
            // roster or the dictionaries.
            return new List<Player>(_players);
        }

        public void Clear()
        {
            _players.Clear();
            _playerDict.Clear();
            _playerPeerIdDict.Clear();
        }
    }
}
