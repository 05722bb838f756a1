using System.Collections;
using System.Collections.Generic;
using GameSparks.RT;
using I2.Loc;
using Network.NetworkData;
using Steamworks.NET;
using Types;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Network.Menus
{
    /// <summary>
    /// The players of a match before it starts: one LobbyMenuPlayerWidget each (the host's first), their avatars and,
    /// once the game is starting, who is ready. The host decides who gets which avatar and starts the game after a
    /// countdown; the others ask the host for an avatar.
    /// </summary>
    public class LobbyMenu : BaseOnlineMenu
    {
        private const int AvatarCount = 4;

        public NetworkMenuSystem NetworkMenuSystem;

        public GameObject Root;
        public LobbyMenuPlayerWidget[] PlayerWidgets;
        public Button[] AvatarButtons;
        public Sprite[] AvatarSprites;
        public Button StartButton;
        public Button InviteButton;
        public Button LeaveButton;
        public Text CountdownLabel;
        public Localize StatusLabel;
        public int CountdownSeconds = 5;

        private readonly List<NetworkPlayer> _players = new List<NetworkPlayer>(4);
        private readonly Dictionary<string, AvatarType> _avatars = new Dictionary<string, AvatarType>(4);
        private readonly HashSet<int> _connectedPeers = new HashSet<int>();
        private readonly HashSet<int> _readyPeers = new HashSet<int>();
        private bool _isHost;
        private bool _isStarting;
        private Coroutine _countdown;

        private static RealtimeNetworkManager Realtime => NetworkManager.Instance.Realtime;

        private static string MyId => NetworkManager.Instance.MyUserId;

        private void Start()
        {
            for (int i = 0; i < AvatarButtons.Length; i++)
            {
                int index = i;
                AvatarButtons[i].onClick.AddListener(() => OnAvatarButtonClicked(index));
            }

            StartButton.onClick.AddListener(OnStartButtonClicked);
            InviteButton.onClick.AddListener(OnInviteButtonClicked);
            LeaveButton.onClick.AddListener(OnLeaveButtonClicked);
        }

        public void Show()
        {
            Root.SetActive(true);

            NetworkMenuSystem.CurrentMenu = NetworkMenuType.Lobby;

            EventSystem.current.SetSelectedGameObject(FirstSelectedObject);
        }

        public void Hide()
        {
            StopCountdown();
            Root.SetActive(false);
        }

        public void InitializeForHost(NetworkPlayer host)
        {
            Reset(true);
            _players.Add(host);
            Refresh();
        }

        public void InitializeForPlayer(List<NetworkPlayer> players)
        {
            Reset(false);
            _players.AddRange(players);
            Refresh();
        }

        public void UpdateLobby(List<NetworkPlayer> players, List<string> removedPlayers = null)
        {
            if (removedPlayers != null)
            {
                foreach (NetworkPlayer player in _players)
                {
                    if (removedPlayers.Contains(player.Id))
                    {
                        _connectedPeers.Remove(player.PeerId);
                        _readyPeers.Remove(player.PeerId);
                    }
                }

                foreach (string id in removedPlayers)
                {
                    _avatars.Remove(id);
                }
            }

            _players.Clear();
            _players.AddRange(players);
            Refresh();
        }

        /// <summary>
        /// The host has sent the players of the game (with their avatars and order): the game starts once all are ready
        /// </summary>
        public void GameStarting(List<NetworkPlayer> players)
        {
            _isStarting = true;

            _players.Clear();
            _players.AddRange(players);

            foreach (NetworkPlayer player in _players)
            {
                _avatars[player.Id] = (AvatarType)player.Avatar;

                if (player.IsHost || player.Id == MyId)
                {
                    _readyPeers.Add(player.PeerId);
                }
            }

            UpdateCountdown(0);
            StatusLabel.Term = "k_mp_game_starting";
            Refresh();
        }

        public void SetPlayerReadiness(int peerId, bool isReady)
        {
            if (isReady)
            {
                _readyPeers.Add(peerId);
            }
            else
            {
                _readyPeers.Remove(peerId);
            }

            Refresh();
        }

        public void UpdateAvatarForPlayer(int peerId, AvatarType avatar)
        {
            NetworkPlayer player = GetPlayerByPeerId(peerId);
            if (player == null)
            {
                return;
            }

            _avatars[player.Id] = avatar;
            Refresh();
        }

        /// <summary>
        /// Host only: a player asks for an avatar; it is theirs (and everyone is told) when no one else has it
        /// </summary>
        public void PlayerRequestedAvatarSelection(int peerId, AvatarType avatar)
        {
            NetworkPlayer player = GetPlayerByPeerId(peerId);
            if (player == null || _isStarting || IsAvatarTaken(avatar, player.Id))
            {
                return;
            }

            _avatars[player.Id] = avatar;
            Realtime.AvatarChange(peerId, (int)avatar, true);
            Refresh();
        }

        /// <summary>
        /// The avatars chosen before this player connected, sent by the host
        /// </summary>
        public void UpdateAvatarStateOnEnter(List<AvatarInfo> avatarInfo)
        {
            foreach (AvatarInfo info in avatarInfo)
            {
                _avatars[info.Id] = (AvatarType)info.Avatar;
            }

            Refresh();
        }

        public void UpdateCountdown(int count)
        {
            CountdownLabel.gameObject.SetActive(count > 0);
            CountdownLabel.text = count.ToString();
        }

        public void OnRtPlayerConnected(int peerId)
        {
            _connectedPeers.Add(peerId);

            if (_isHost)
            {
                Realtime.SendPlayerAvatarData(GetAvatarInfo(), new[] { peerId });
            }

            Refresh();
        }

        public void OnRealtimeReady()
        {
            int myPeerId = Realtime.GetComponent<GameSparksRTUnity>().PeerId ?? -1;
            Realtime.MyPeerId = myPeerId;
            _connectedPeers.Add(myPeerId);

            // The host's avatar may have been chosen while it was alone
            if (_isHost && _avatars.Count > 0)
            {
                Realtime.SendPlayerAvatarData(GetAvatarInfo(), null);
            }

            Refresh();
        }

        private void Reset(bool isHost)
        {
            StopCountdown();

            _isHost = isHost;
            _isStarting = false;
            _players.Clear();
            _avatars.Clear();
            _connectedPeers.Clear();
            _readyPeers.Clear();

            StartButton.gameObject.SetActive(isHost);
            InviteButton.gameObject.SetActive(isHost);
            UpdateCountdown(0);
            StatusLabel.Term = string.Empty;
        }

        private void Refresh()
        {
            for (int i = 0; i < PlayerWidgets.Length; i++)
            {
                LobbyMenuPlayerWidget widget = PlayerWidgets[i];

                if (i >= _players.Count)
                {
                    widget.gameObject.SetActive(false);
                    continue;
                }

                NetworkPlayer player = _players[i];
                widget.gameObject.SetActive(true);
                widget.PeerId = player.PeerId;
                widget.Name.text = player.DisplayName;
                widget.Rank.text = (i + 1).ToString();

                AvatarType avatar;
                bool hasAvatar = _avatars.TryGetValue(player.Id, out avatar);
                widget.AvatarImage.gameObject.SetActive(hasAvatar);
                if (hasAvatar)
                {
                    widget.AvatarImage.sprite = AvatarSprites[(int)avatar];
                }

                widget.ReadyMark.gameObject.SetActive(_readyPeers.Contains(player.PeerId));
            }

            bool canChoose = !_isStarting && (_isHost || Realtime.IsRealtime);
            for (int i = 0; i < AvatarButtons.Length; i++)
            {
                AvatarButtons[i].interactable = canChoose && !IsAvatarTaken((AvatarType)i, MyId);
            }

            StartButton.interactable = CanStart() && _countdown == null;
        }

        private void OnAvatarButtonClicked(int index)
        {
            var avatar = (AvatarType)index;
            if (_isStarting || IsAvatarTaken(avatar, MyId))
            {
                return;
            }

            if (_isHost)
            {
                _avatars[MyId] = avatar;

                if (Realtime.IsRealtime)
                {
                    Realtime.PlayerChoseAvatar(index, true);
                }

                Refresh();
            }
            else if (Realtime.IsRealtime)
            {
                Realtime.PlayerChoseAvatar(index, false);
            }
        }

        private void OnStartButtonClicked()
        {
            if (!CanStart() || _countdown != null)
            {
                return;
            }

            Realtime.SendData(OpCodesMenu.StartGameFinal);
            _countdown = StartCoroutine(Countdown());
            Refresh();
        }

        private void OnInviteButtonClicked()
        {
            SteamManager.Instance.OpenInviteDialog();
        }

        private void OnLeaveButtonClicked()
        {
            NetworkManager.Instance.LeaveMatch();

            Hide();
            NetworkMenuSystem.HostJoinMenu.Show();
        }

        private IEnumerator Countdown()
        {
            var second = new WaitForSeconds(1f);

            for (int count = CountdownSeconds; count >= 0; count--)
            {
                // A player left: back to waiting
                if (!CanStart())
                {
                    SendCountdown(0);
                    _countdown = null;
                    Refresh();
                    yield break;
                }

                if (count == 0)
                {
                    break;
                }

                SendCountdown(count);
                yield return second;
            }

            _countdown = null;
            StartGame();
        }

        private void SendCountdown(int count)
        {
            UpdateCountdown(count);

            RTData data = RTData.Get();
            data.SetInt(RtDataIndex.Countdown, count);
            Realtime.SendData(OpCodesMenu.PlayerUpdateMatchmakingCountdown, data);
        }

        private void StopCountdown()
        {
            if (_countdown != null)
            {
                StopCoroutine(_countdown);
                _countdown = null;
            }
        }

        /// <summary>
        /// Host only: gives the players who chose no avatar a free one and sends everyone the players of the game
        /// </summary>
        private void StartGame()
        {
            _isStarting = true;
            UpdateCountdown(0);

            foreach (NetworkPlayer player in _players)
            {
                if (!_avatars.ContainsKey(player.Id))
                {
                    for (int i = 0; i < AvatarCount; i++)
                    {
                        if (!IsAvatarTaken((AvatarType)i, player.Id))
                        {
                            _avatars[player.Id] = (AvatarType)i;
                            break;
                        }
                    }
                }

                player.Avatar = (int)_avatars[player.Id];
            }

            var players = new List<NetworkPlayer>(_players);
            Realtime.SendPlayerData(players);
            NetworkMenuSystem.Game.CreateOnlinePlayers(players);

            _readyPeers.Add(_players.Find(player => player.Id == MyId).PeerId);
            StatusLabel.Term = "k_mp_game_starting";
            Refresh();
        }

        private bool CanStart()
        {
            if (!_isHost || _isStarting || _players.Count < 2 || !Realtime.IsRealtime)
            {
                return false;
            }

            foreach (NetworkPlayer player in _players)
            {
                if (!_connectedPeers.Contains(player.PeerId))
                {
                    return false;
                }
            }

            return true;
        }

        private bool IsAvatarTaken(AvatarType avatar, string exceptPlayerId)
        {
            foreach (KeyValuePair<string, AvatarType> pair in _avatars)
            {
                if (pair.Key != exceptPlayerId && pair.Value == avatar)
                {
                    return true;
                }
            }

            return false;
        }

        private NetworkPlayer GetPlayerByPeerId(int peerId)
        {
            return _players.Find(player => player.PeerId == peerId);
        }

        private List<AvatarInfo> GetAvatarInfo()
        {
            var avatarInfo = new List<AvatarInfo>(_avatars.Count);

            foreach (KeyValuePair<string, AvatarType> pair in _avatars)
            {
                avatarInfo.Add(new AvatarInfo(pair.Key, (int)pair.Value));
            }

            return avatarInfo;
        }
    }
}
