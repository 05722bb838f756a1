using Activities;
using UnityEngine;
using UnityEngine.UI;

namespace Tests
{
    // Simple script for loading all the available cards faster
    public class CardTester : MonoBehaviour
    {
        public RectTransform ScrollViewContent;
        public ActivityCard CardPrefab;
        public Activities.Types.Activity[] Activities;

        private ScrollRect _scrollRect;

        private void Awake()
        {
            var player = new Players.Player();

            player.Wallet.AddFunds(1000);
            player.Happiness.AddScore(700);
            player.Health.AddScore(500);

            _scrollRect = GetComponentInChildren<ScrollRect>();

            foreach (var activity in Activities)
            {
                var data = activity.GetCardData(player);
                var cardInstance = Instantiate(CardPrefab, ScrollViewContent);
                cardInstance.gameObject.SetActive(true);

                cardInstance.LoadCardData(activity, data);
            }
        }

        void Start()
        {
            _scrollRect.horizontalNormalizedPosition = 0;
        }
    }
}
