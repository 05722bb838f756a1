using System.Collections.Generic;
using Buildings.Items;
using Events;
using Items;
using Network;
using Types;
using UnityEngine;

namespace Buildings
{
    /// <summary>
    /// The culture building: the player buys a ticket for happiness and health, and it picks next weekend's culture card.
    /// </summary>
    public class Culture : WorkBuilding
    {
        [SerializeField] private List<ItemButton> _cultureItems;

        private void Start()
        {
            _exitButton.onClick.AddListener(Exit);
            for (int i = 0; i < _cultureItems.Count; i++)
            {
                var button = _cultureItems[i];
                button.Button.onClick.AddListener(() => OnCultureButtonClicked(button));
                AddItemButton(button);
            }

            base.Start();
        }

        private void CultureAction(int happiness, int health, bool successful, GameEventType type)
        {
            if (successful)
            {
                UpdatePriceTags();
                TriggerParticles(happiness, health);
                TriggerActionAnimation();
                ShowTalkBubble(MessageManager.Instance.GetRandomMessageForBuilding(Type, "buy"));
            }
            else
            {
                TriggerTalkAnimation();
                ShowTalkBubble(MessageManager.Instance.GetMessage(type));
            }
        }

        private void OnCultureButtonClicked(ItemButton itemButton)
        {
            var item = (CultureItem) itemButton.Item;
            var result = EventManager.Instance.PlayerBuyingCultural(item);
            CultureAction(item.Happiness, item.Health, result.Successful, result.Type);
        }

        public void BuyingCultureOnline(CultureItem item, int timeCost, int price, int happiness, int health,
            bool successful, GameEventType type)
        {
            var itemButton = GetItemButton(item.Id);
            if (successful)
            {
                EventManager.Instance.PlayerBuyingCultural(item, timeCost, price, happiness, health);
            }

            CultureAction(happiness, health, successful, type);
            itemButton.ButtonEffects.TriggerClickEffect();
            NetworkManager.Instance.Realtime.FinishedAction();
        }
    }
}
