using System.Collections.Generic;
using I2.Loc;
using Types;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Network.Menus
{
    /// <summary>
    /// Lists the open public matches (one GameEntryWidget each) and joins the one chosen.
    /// </summary>
    public class GameBrowserMenu : BaseOnlineMenu
    {
        private static readonly string[] GameLengthTerms =
        {
            "k_mp_game_length_short",
            "k_mp_game_length_medium",
            "k_mp_game_length_long",
            "k_mp_game_length_marathon"
        };

        public NetworkMenuSystem NetworkMenuSystem;

        public GameObject Root;
        public GameEntryWidget GameEntryPrefab;
        public Transform EntryContainer;
        public Localize StatusLabel;
        public Button RefreshButton;
        public Button BackButton;

        private readonly List<GameEntryWidget> _entries = new List<GameEntryWidget>();

        private void Start()
        {
            RefreshButton.onClick.AddListener(FindMatches);
            BackButton.onClick.AddListener(OnBackButtonClicked);
        }

        public void Show()
        {
            Root.SetActive(true);

            NetworkMenuSystem.CurrentMenu = NetworkMenuType.GameBrowser;

            EventSystem.current.SetSelectedGameObject(FirstSelectedObject);

            FindMatches();
        }

        public void Hide()
        {
            Root.SetActive(false);
        }

        public void AddFoundMatches(List<MatchInfo> matches)
        {
            ClearEntries();

            foreach (MatchInfo match in matches)
            {
                // Private matches are joined through a Steam invite only
                if (match.IsPrivate)
                {
                    continue;
                }

                AddEntry(match);
            }

            StatusLabel.Term = _entries.Count == 0 ? "k_mp_no_games_found" : string.Empty;
        }

        private void FindMatches()
        {
            ClearEntries();
            StatusLabel.Term = "k_mp_searching_games";

            NetworkManager.Instance.FindMatches();
        }

        private void AddEntry(MatchInfo match)
        {
            GameEntryWidget entry = Instantiate(GameEntryPrefab, EntryContainer);
            entry.gameObject.SetActive(true);

            entry.GameId = match.Id;
            entry.NumberLabel.text = (_entries.Count + 1).ToString();
            entry.HostNameLabel.text = match.HostDisplayName;
            entry.PlayerCountLabel.text = match.CurrentPlayerCount + "/" + match.MaxPlayerCount;

            if (match.GameLength >= 0 && match.GameLength < GameLengthTerms.Length)
            {
                entry.GameLengthLabel.Term = GameLengthTerms[match.GameLength];
            }

            // The limits Limit1, Limit2 and Limit3 are one, two and three minutes a round
            if (match.TimeLimit >= HostOptions.Limit1 && match.TimeLimit < HostOptions.LimitNone)
            {
                entry.RoundTimeLabelParams.SetParameterValue("MINUTES", (match.TimeLimit + 1).ToString(), false);
                entry.RoundTimeLabel.Term = "k_mp_round_time_minutes";
            }
            else
            {
                entry.RoundTimeLabel.Term = "k_mp_round_time_none";
            }

            string gameId = match.Id;
            entry.Button.onClick.AddListener(() => JoinMatch(gameId));

            _entries.Add(entry);
        }

        private void ClearEntries()
        {
            foreach (GameEntryWidget entry in _entries)
            {
                Destroy(entry.gameObject);
            }

            _entries.Clear();
        }

        private void JoinMatch(string gameId)
        {
            Hide();
            NetworkMenuSystem.DisplayStatusMenu.Show();
            NetworkMenuSystem.DisplayStatusMenu.SetMessage("k_mp_joining_game");

            NetworkManager.Instance.MatchMaking.TryToJoinMatch(NetworkManager.ShortCode4P, gameId);
        }

        private void OnBackButtonClicked()
        {
            Hide();
            ClearEntries();

            NetworkMenuSystem.HostJoinMenu.Show();
        }
    }
}
