using System;
using System.Collections.Generic;
using Buildings;
using Game;
using Level;
using Start;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    public class BuildingTests
    {
        private readonly ITestOutputHelper _out;

        public BuildingTests(ITestOutputHelper output) => _out = output;

        private static LevelManager StartGame(List<string> log)
        {
            Debug.Output = log.Add;
            SceneManager.Register("Two players", () => new GameObject("Game") { tag = "Game" }.AddComponent<GameManager>());
            Session.Start("Two players");
            PlayerPrefs.SetInt("Tutorial", 0);
            var game = GameObject.FindWithTag("Game").GetComponent<GameManager>();
            game.PlayerCount = 2;
            game.CreateLocalPlayers();
            SceneManager.LoadScene("Main - 2D");
            EngineLoop.Run(2f);
            return GameObject.FindWithTag("Level").GetComponent<LevelManager>();
        }

        [Fact]
        public void Explore()
        {
            var log = new List<string>();
            var level = StartGame(log);
            _out.WriteLine(Session.Do("key Space", "wait 3"));
            var script = new (Types.BuildingType, string[])[]
            {
                (Types.BuildingType.FastFood, new[] { "click BuyItem_burger_meal", "show" }),
                (Types.BuildingType.Bank, new[] { "click Deposit100", "show", "click Withdraw100", "click TakeLoan", "show", "click PayLoan100", "click PayRent", "show", "click SeeBroker", "show" }),
                (Types.BuildingType.Market, new[] { "click BuyItem_lottery_tickets", "click BuyItem_food_for_one_week", "show" }),
                (Types.BuildingType.Gym, new[] { "click BuyItem_gym_workout", "show" }),
                (Types.BuildingType.University, new[] { "click Study_CommerceMediocre", "show", "click EnrollYes", "show", "click Study_CommerceMediocre", "show" }),
                (Types.BuildingType.GovernmentOffice, new[] { "click Tab_Market", "show", "click ApplyJob_market_cashier", "show" }),
                (Types.BuildingType.Market, new[] { "click Work", "show" }),
                (Types.BuildingType.Investments, new[] { "click Invest_oil", "show", "click GoToBank", "show" }),
                (Types.BuildingType.CheapHousing, new[] { "click Relax", "click KitchenKnives", "click KitchenKnives", "click KitchenKnives", "click KitchenKnives", "click KitchenKnives", "wait 2", "show" }),
                (Types.BuildingType.Clothing, new[] { "click BuyItem_clothes_smart", "click Tab_Furniture", "show", "click BuyItem_plant", "show" }),
                (Types.BuildingType.Appliances, new[] { "click BuyItem_coffee_machine", "show" }),
                (Types.BuildingType.Culture, new[] { "click BuyItem_culture_museum", "show" }),
                (Types.BuildingType.FancyHousing, new[] { "click Rent", "show" }),
            };
            foreach (var (t, commands) in script)
            {
                log.Add("=== " + t);
                level.BuildingManager.ShowBuildingMenu(t);
                EngineLoop.Run(1f);
                _out.WriteLine("=== " + t);
                foreach (var c in commands)
                {
                    log.Add("> " + c);
                    _out.WriteLine("> " + c + "\n" + Session.Do(c));
                }
                log.Add("--- exit");
                _out.WriteLine(Session.Do("click Exit", "wait 1"));
                var p = level.PlayerManager.CurrentPlayer;
                _out.WriteLine($"player {p.Name} cash {p.Wallet.Funds} time {p.TimePiece.TimeLeft} deposit {p.BankDeposit} loan {p.LoanDept}");
            }
            System.IO.File.WriteAllLines("/tmp/menus/log.txt", log);
        }
    }
}
