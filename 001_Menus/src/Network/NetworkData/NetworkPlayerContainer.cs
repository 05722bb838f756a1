/*
 * Serializable wrapper around a list of NetworkPlayer entries; the list constructor stores the
 * list it receives as it is, not a copy.
 */
using System;
using System.Collections.Generic;

namespace Network.NetworkData
{
    [Serializable]
    public class NetworkPlayerContainer
    {
        public List<NetworkPlayer> NetworkPlayers;

        public NetworkPlayerContainer() { }

        public NetworkPlayerContainer(List<NetworkPlayer> players) {
            NetworkPlayers = players;
        }
    }
}
