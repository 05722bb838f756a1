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
    /// The clothing store: a tab of clothes and a tab of furniture for the apartment.
    /// The item buttons are the ones inside each tab's content; furniture on sale this week costs less.
    /// </summary>
    public class Clothing : WorkBuildingTabs
    {
        private readonly List<ItemButton> _itemButtons = new List<ItemButton>();

        private void Start()
        {
            _itemPos = new Dictionary<int, int>();
            for (int tab = 0; tab < _contents.Count; tab++)
            {
                foreach (var button in _contents[tab].GetComponentsInChildren<ItemButton>(true))
                {
                    button.Button.onClick.AddListener(() => OnItemClicked(button));
                    AddItemButton(button);
                    _itemButtons.Add(button);
                    _itemPos.Add(button.Item.Id, tab);
                }
            }

            base.Start();
        }

        protected override void OnEnter()
        {
            foreach (var button in _itemButtons)
            {
                button.SetSale(_player.Sales.Contains(button.Item.Id));
            }

            base.OnEnter();
        }

        private void PurchaseAction(int happiness, int health, bool successful, GameEventType type)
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

        private void OnItemClicked(ItemButton itemButton)
        {
            if (itemButton.Item is ClothesItem clothes)
            {
                var result = EventManager.Instance.PlayerBuyingClothes(clothes);
                PurchaseAction(0, 0, result.Successful, result.Type);
            }
            else
            {
                var furniture = (ApartmentItem) itemButton.Item;
                var result = EventManager.Instance.PlayerBuyingAppliance(furniture, itemButton.GetItemPrice(), Type);
                PurchaseAction(furniture.Happiness, furniture.HealthEffect, result.Successful, result.Type);
            }
        }

        public void BuyingClothesOnline(ClothesItem item, int timeCost, int price, bool successful, GameEventType type)
        {
            var itemButton = GetItemButton(item.Id);
            if (successful)
            {
                EventManager.Instance.PlayerBuyingClothes(item, timeCost, price);
            }

            PurchaseAction(0, 0, successful, type);
            itemButton.ButtonEffects.TriggerClickEffect();
            NetworkManager.Instance.Realtime.FinishedAction();
        }

        public void BuyingApplianceOnline(ApartmentItem item, int price, int happiness, int health, int timeCost,
            bool successful, GameEventType type)
        {
            var itemButton = GetItemButton(item.Id);
            if (successful)
            {
                EventManager.Instance.PlayerBuyingAppliance(item, price, timeCost);
            }

            PurchaseAction(happiness, health, successful, type);
            itemButton.ButtonEffects.TriggerClickEffect();
            NetworkManager.Instance.Realtime.FinishedAction();
        }
    }
}
