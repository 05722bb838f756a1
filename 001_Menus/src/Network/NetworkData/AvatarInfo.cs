/*
 * Serializable pairing of a player id with an avatar number, plus a container that wraps a list of
 * these pairs so they can be serialized together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Network.NetworkData
{
    [Serializable]
    public class AvatarInfo
    {
        public string Id;
        public int Avatar;

        public AvatarInfo(string id, int avatar) {
            Id = id;
            Avatar = avatar;
        }

        public AvatarInfo() { }
    }

    [Serializable]
    public class AvatarInfoContainer
    {
        public List<AvatarInfo> AvatarInfo;
    }
}
