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
    /// The fast food place: the player buys a meal that stops their hunger or a snack, for health and happiness.
    /// </summary>
    public class Cluckers : WorkBuilding
    {
        [SerializeField] private List<ItemButton> _foodItems;

        private void Start()
        {
            _exitButton.onClick.AddListener(Exit);
            for (int i = 0; i < _foodItems.Count; i++)
            {
                var button = _foodItems[i];
                button.Button.onClick.AddListener(() => OnFoodButtonClicked(button));
                AddItemButton(button);
            }

            base.Start();
        }

        private void FoodAction(int happiness, int health, bool successful, GameEventType type)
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

        private void OnFoodButtonClicked(ItemButton itemButton)
        {
            var item = (FoodItem) itemButton.Item;
            var result = EventManager.Instance.PlayerBuyingFoodItem(item);
            FoodAction(item.Happiness, item.HealthEffect, result.Successful, result.Type);
        }

        public void BuyingItemOnline(FoodItem item, int timeCost, int price, int happiness, int health,
            bool successful, GameEventType type)
        {
            var itemButton = GetItemButton(item.Id);
            if (successful)
            {
                EventManager.Instance.PlayerBuyingFoodItem(item.Id, timeCost, price, happiness, health,
                    item.StopsHunger);
            }

            FoodAction(happiness, health, successful, type);
            itemButton.ButtonEffects.TriggerClickEffect();
            NetworkManager.Instance.Realtime.FinishedAction();
        }
    }
}
