/*
 * Holds a lobby player row's avatar, ready mark and text labels, plus the peer id the row stands
 * for.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Network
{
    public class LobbyMenuPlayerWidget : MonoBehaviour
    {
        public Image AvatarImage;
        public Image ReadyMark;
        public Text Name;
        public Text Rank;

        [HideInInspector]
        public int PeerId;
    }
}
