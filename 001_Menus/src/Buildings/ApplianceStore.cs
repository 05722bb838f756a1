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
    /// The appliance store: tabs of appliances for the apartment.
    /// The item buttons are the ones inside each tab's content; appliances on sale this week cost less.
    /// </summary>
    public class ApplianceStore : WorkBuildingTabs
    {
        private readonly List<ItemButton> _itemButtons = new List<ItemButton>();

        private void Start()
        {
            _itemPos = new Dictionary<int, int>();
            for (int tab = 0; tab < _contents.Count; tab++)
            {
                foreach (var button in _contents[tab].GetComponentsInChildren<ItemButton>(true))
                {
                    button.Button.onClick.AddListener(() => OnApplianceButtonClicked(button));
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

        private void ApplianceAction(int happiness, int health, bool successful, GameEventType type)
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

        private void OnApplianceButtonClicked(ItemButton itemButton)
        {
            var item = (ApartmentItem) itemButton.Item;
            var result = EventManager.Instance.PlayerBuyingAppliance(item, itemButton.GetItemPrice(), Type);
            ApplianceAction(item.Happiness, item.HealthEffect, result.Successful, result.Type);
        }

        public void ApplianceActionOnline(ApartmentItem item, int price, int happiness, int health, int timeCost,
            bool successful, GameEventType type)
        {
            var itemButton = GetItemButton(item.Id);
            if (successful)
            {
                EventManager.Instance.PlayerBuyingAppliance(item, price, timeCost);
            }

            ApplianceAction(happiness, health, successful, type);
            itemButton.ButtonEffects.TriggerClickEffect();
            NetworkManager.Instance.Realtime.FinishedAction();
        }
    }
}
