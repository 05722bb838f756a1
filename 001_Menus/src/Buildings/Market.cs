/*
 * Runs the food market screen. Start wires and registers each item button and derives two colour
 * sets from the first button's colours. On entry and after every successful purchase, UpdateView
 * marks refrigerator-food buttons whose quantity would overflow food storage. A click sends the
 * lottery ticket to the lottery purchase and every other item to storage food. MarketAction then
 * picks the talk bubble from the item's name key or the failure type. The online path applies a
 * remote purchase, plays the same feedback and reports FinishedAction.
 */
using System.Collections.Generic;
using Buildings.Items;
using Events;
using Items;
using Level;
using Network;
using Types;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Buildings
{
    public class Market : WorkBuilding
    {
        public const int LotteryTicketId = 59;
        [SerializeField] private List<ItemButton> _marketItems;
        private ColorBlock _itemDefaultColorBlock;
        private ColorBlock _itemInvalidColorBlock;

        private void Awake()
        {
            // Unity calls this class's own Awake, so the base setup runs only through this
            // explicit call.
            base.Awake();
        }

        private void Start()
        {
            for (int i = 0; i < _marketItems.Count; i++)
            {
                var button = _marketItems[i];
                // button is a per-iteration local, so each listener passes its own item.
                button.Button.onClick.AddListener(() => OnItemClicked(button.Item));
                AddItemButton(button);
            }

            if (_marketItems.Count > 0)
            {
                // ColorBlock is a struct, so both fields are independent copies that can differ.
                // They stay default when the list is empty.
                _itemDefaultColorBlock = _marketItems[0].Button.colors;
                _itemInvalidColorBlock = _marketItems[0].Button.colors;
                // The invalid look has a grey normal colour and a reddish highlight.
                _itemInvalidColorBlock.normalColor = new Color(0.77f, 0.77f, 0.77f, 1f);
                _itemInvalidColorBlock.highlightedColor = new Color(0.93f, 0.63f, 0.63f, 1f);
            }

            base.Start();
            _exitButton.onClick.AddListener(Exit);
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            UpdateView();
        }

        /// <summary>
        /// Only RefrigeratorFoodItem buttons are tinted; other buttons keep whatever colours they
        /// have.
        /// </summary>
        private void UpdateView()
        {
            foreach (var itemButton in _marketItems)
            {
                if (itemButton.Item is RefrigeratorFoodItem foodItem)
                {
                    // Invalid when buying would exceed the maximum: with MaxStorage 10, five
                    // stored plus a pack of seven gives 12 > 10.
                    if (foodItem.Quantity + _player.FoodStorage.GetFoodCount() > Players.FoodStorage.MaxStorage)
                    {
                        itemButton.Button.colors = _itemInvalidColorBlock;
                    }
                    else
                    {
                        itemButton.Button.colors = _itemDefaultColorBlock;
                    }
                }
            }
        }

        private void OnItemClicked(Item item)
        {
            GameEvent result;
            if (item.Id == LotteryTicketId)
            {
                result = EventManager.Instance.PlayerBuyingLotteryTickets(item);
            }
            else
            {
                // A direct cast, so any item other than the lottery ticket must be a
                // RefrigeratorFoodItem or this throws.
                result = EventManager.Instance.PlayerBuyingStorageFood((RefrigeratorFoodItem) item);
            }

            MarketAction(item, result.Successful, result.Type);
        }

        private void MarketAction(Item item, bool successful, GameEventType type)
        {
            if (successful)
            {
                TriggerActionAnimation();
                UpdatePriceTags();
                UpdateView();
                // Matches on the item's name key; any name not listed gets the generic "buy" line.
                switch (item.Name)
                {
                    case "k_item_food_for_one_week":
                        ShowTalkBubble(MessageManager.Instance.GetRandomMessageForBuilding(Type, "food1_"));
                        break;
                    case "k_item_food_for_2_weeks":
                        ShowTalkBubble(MessageManager.Instance.GetRandomMessageForBuilding(Type, "food2_"));
                        break;
                    case "k_item_food_for_4_weeks":
                        ShowTalkBubble(MessageManager.Instance.GetRandomMessageForBuilding(Type, "food4_"));
                        break;
                    case "k_item_lottery_tickets":
                        ShowTalkBubble(MessageManager.Instance.GetRandomMessageForBuilding(Type, "lottery"));
                        break;
                    case "k_item_cleansing_food":
                        ShowTalkBubble(MessageManager.Instance.GetRandomMessageForBuilding(Type, "organic"));
                        break;
                    default:
                        ShowTalkBubble(MessageManager.Instance.GetRandomMessageForBuilding(Type, "buy"));
                        break;
                }
            }
            else
            {
                TriggerTalkAnimation();
                switch (type)
                {
                    case GameEventType.NotEnoughMoney:
                        ShowTalkBubble(MessageManager.Instance.GetRandomMessageForBuilding(Type, "no_funds"));
                        break;
                    case GameEventType.FoodStorageFull:
                        // This key goes straight to the bubble, unlike the other cases, which go
                        // through MessageManager.
                        ShowTalkBubble("k_message_foodmart_food_storage_full");
                        break;
                    default:
                        ShowTalkBubble(MessageManager.Instance.GetMessage(type));
                        break;
                }
            }
        }

        /// <summary>
        /// Applies a purchase decided over the network, using the received price and time cost only
        /// on success. The storage-food branch also passes the item's own quantity and health
        /// effect. FinishedAction is reported in every case.
        /// </summary>
        public void MarketActionOnline(Item item, int timeCost, int price, bool successful, GameEventType type)
        {
            var itemButton = GetItemButton(item.Id);

            if (successful)
            {
                if (item.Id == LotteryTicketId)
                {
                    EventManager.Instance.PlayerBuyingLotteryTickets(price, timeCost);
                }
                else
                {
                    var storageItem = (RefrigeratorFoodItem) item;
                    EventManager.Instance.PlayerBuyingStorageFood(item.Id, timeCost, storageItem.Quantity, price,
                        storageItem.HealthEffect);
                }
            }

            MarketAction(item, successful, type);
            itemButton.ButtonEffects.TriggerClickEffect();
            NetworkManager.Instance.Realtime.FinishedAction();
        }
    }
}
