/*
 * Tracks, for each player's peer id, which other peers it has reported seeing, so the game can
 * tell when every player sees every other. The constructor gives each peer an empty set. OnSync
 * records a sighting, Clear empties the sets but keeps the peers, and Remove forgets a peer. Both
 * checks compare each peer's set with the full peer list and ignore a peer's view of itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Players;

namespace Network
{
    public class SyncTable
    {
        private readonly List<int> _peerIds;
        private readonly Dictionary<int, HashSet<int>> _sets;

        public SyncTable(List<Player> players) {
            _sets = new Dictionary<int, HashSet<int>>(players.Count);
            _peerIds = new List<int>(players.Count);

            foreach (Player item in players) {
                // If two players share a PeerId, they share one set, but the id is listed twice in
                // _peerIds.
                _sets[item.PeerId] = new HashSet<int>();
                _peerIds.Add(item.PeerId);
            }
        }

        public void Clear() {
            foreach (HashSet<int> hash in _sets.Values)
                hash.Clear();
        }

        public void Remove(int peerId) {
            _sets.Remove(peerId);
            // Other peers' sets may still hold peerId; this does no harm, because the checks loop
            // over _peerIds only.
            _peerIds.Remove(peerId);
        }

        // Adds a peer id that a player has seen
        public void OnSync(int peerId, int targetPeerId) {
            // Throws KeyNotFoundException for a peer id that is not tracked, for example one that
            // was removed.
            _sets[peerId].Add(targetPeerId);
        }

        // Returns true if all players can see each other
        public bool IsSynced() {
            foreach (int peerId in _peerIds) {
                HashSet<int> peers = _sets[peerId];
                foreach (int targetPeerId in _peerIds)
                    if (!peers.Contains(targetPeerId) && peerId != targetPeerId)
                        return false;
            }

            return true;
        }

        // Returns a list of peerIds that need syncing
        public List<int> GetUnsyncedPeerIds() {
            // Collects the peers that someone has not yet seen, not the peers doing the looking;
            // with peers 1, 2 and 3, where neither 1 nor 2 has seen 3, the result is [3].
            var list = new List<int>();
            foreach (int peerId in _peerIds) {
                HashSet<int> peers = _sets[peerId];
                foreach (int targetPeerId in _peerIds)
                    if (!peers.Contains(targetPeerId) && peerId != targetPeerId && !list.Contains(targetPeerId))
                        list.Add(targetPeerId);
            }

            return list;
        }
    }
}
