using System.Collections.Generic;
using System.Linq;
using Buildings;
using Buildings.Items;
using Level;
using Players;
using Types;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The building menus of the "Main - 2D" scene, travelled to and used through the console.</summary>
    public class BuildingTests
    {
        private readonly List<string> _log = new List<string>();
        private LevelManager _level;

        private Player Current => _level.PlayerManager.CurrentPlayer;

        private Building Open => _level.BuildingManager.CurrentOpenBuildingMenu;

        /// <summary>Two local players past the comic and week 1's announcement, tutorials off.</summary>
        private void Begin()
        {
            _level = Session.StartGame(2, false, false, _log.Add);
            Session.Do("press Choose", "wait 2");
        }

        /// <summary>Leaves the open building, clicks a square and waits for the walk.</summary>
        private void Enter(string square)
        {
            if (Open)
            {
                Session.Do("click Exit");
            }
            Session.Do("click " + square, "wait 2");
        }

        /// <summary>Clicks an item button of the open shop: the price is paid and the shopkeeper says so.</summary>
        private void Buy(string button)
        {
            int funds = Current.Wallet.Funds;
            int price = Open.GetComponentsInChildren<ItemButton>(true).First(b => b.name == button).GetItemPrice();

            Assert.Contains("_buy", Session.Do("click " + button, "show"));
            Assert.Equal(funds - price, Current.Wallet.Funds);
        }

        private IEnumerable<string> Exceptions => _log.Where(line => line.StartsWith("Exception"));

        [Fact]
        public void TravellingToABuildingOpensItsMenuUntilExitOrTheTimeRunsOut()
        {
            Begin();
            var first = Current;

            Enter("Bank");
            var bank = Open;
            Assert.Equal(BuildingType.Bank, bank.Type);
            Assert.Equal(BuildingType.Bank, first.CurrentLocation);
            Assert.Contains("k_message_bank_deposit", Session.Do("click Deposit100", "show"));
            Session.Do("click Exit");
            Assert.False(bank.gameObject.activeSelf);
            Assert.Null(Open);

            Enter("Culture");
            first.TimePiece.SpendTime(first.TimePiece.TimeLeft - 5);
            var culture = Open;
            Session.Do("click BuyItem_culture_museum", "wait 2");
            Assert.False(culture.gameObject.activeSelf);
            Assert.NotSame(first, Current);
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void OnePurchaseInEachShopAndTooLittleCashIsRefused()
        {
            Begin();
            Current.Wallet.AddFunds(1000);

            Enter("FastFood");
            Buy("BuyItem_burger_meal");
            Enter("Clothing");
            Buy("BuyItem_clothes_smart");
            Session.Do("click Tab_Furniture");
            Buy("BuyItem_plant");
            Enter("Culture");
            Buy("BuyItem_culture_museum");
            Enter("Appliances");
            Buy("BuyItem_coffee_machine");

            Assert.Equal(0, Current.CurrentFood);
            Assert.Equal(ClothesType.Tier2, Current.Clothes.Current);
            Assert.Equal(42, Current.CurrentCulture.Id);
            Assert.True(Current.Appliances.HasAppliance(23) && Current.Appliances.HasAppliance(15));
            Current.Wallet.RemoveFunds(Current.Wallet.Funds - 10);
            Assert.Contains("k_message_not_enough_money", Session.Do("click BuyItem_computer", "show"));
            Assert.Equal(10, Current.Wallet.Funds);
            Assert.False(Current.Appliances.HasAppliance(12));
            Assert.Empty(Exceptions);
        }
    }
}
