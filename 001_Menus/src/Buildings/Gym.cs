/*
 * Runs the gym purchase screen. Start wires each serialized item button to OnGymButtonClicked and
 * registers it with the base class. A purchase goes through EventManager, and GymAction then
 * refreshes prices and shows either particles and a bubble or a failure message. The online path
 * applies a purchase decided elsewhere, plays the same feedback plus the button's click effect,
 * and reports FinishedAction.
 */
using System.Collections.Generic;
using Buildings.Items;
using Events;
using Items;
using Level;
using Network;
using Types;
using UnityEngine;
using UnityEngine.Events;

namespace Buildings
{
    public class Gym : WorkBuilding
    {
        [SerializeField] private List<ItemButton> _itemButtons;
        public const int ProteinShakeId = 47;

        private void Awake()
        {
            // Unity calls this class's own Awake, so the base setup runs only through this
            // explicit call.
            base.Awake();
        }

        private void Start()
        {
            _exitButton.onClick.AddListener(Exit);
            for (int i = 0; i < _itemButtons.Count; i++)
            {
                var button = _itemButtons[i];
                // button is a per-iteration local, so each listener buys its own item.
                button.Button.onClick.AddListener(() => OnGymButtonClicked(button));
                AddItemButton(button);
            }

            base.Start();
        }

        private void GymAction(int happiness, int health, bool successful, GameEventType type)
        {
            if (successful)
            {
                UpdatePriceTags();
                // The particles depend on the happiness and health amounts passed in.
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

        private void OnGymButtonClicked(ItemButton itemButton)
        {
            var item = (GymItem) itemButton.Item;
            var result = EventManager.Instance.PlayerBuyingGymItem(item);
            // Happiness comes from the item itself, while the health gain comes from result.Value.
            GymAction(item.HappinessEffect, result.Value, result.Successful, result.Type);
        }

        public void GymActionOnline(GymItem item, int timeCost, int price, int happiness, int health, bool successful,
            GameEventType type)
        {
            var itemButton = GetItemButton(item.Id);
            if (successful)
            {
                EventManager.Instance.PlayerBuyingGymItem(item.Id, timeCost, price, happiness, health);
            }

            GymAction(happiness, health, successful, type);
            itemButton.ButtonEffects.TriggerClickEffect();
            NetworkManager.Instance.Realtime.FinishedAction();
        }
    }
}
