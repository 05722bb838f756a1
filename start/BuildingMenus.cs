// The building menus of the "Main - 2D" scene, as the scene file held them: one inactive menu per building under the
// "LevelMenu" canvas, with the buttons, tabs, item, job, skill and investment buttons that its fields and handlers expect.
using System;
using System.Collections.Generic;
using System.Linq;
using Buildings;
using Buildings.BuildingButton;
using Buildings.Items;
using I2.Loc;
using Investments;
using Items;
using Menus;
using Spine.Unity;
using Types;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using static Start.MenuParts;

namespace Start
{
    /// <summary>
    /// Names on screen (what the console's show lists and click takes): every menu has "Exit"; a work building "Work"
    /// (shown at the player's workplace); an item button "BuyItem_NAME" (the item's term without "k_item_"), a job
    /// button "ApplyJob_NAME" (without "k_job_"), an investment "Invest_NAME" (without "k_item_invest_"); a university
    /// skill "Study_EDUCATIONTYPE", then "EnrollYes"/"EnrollNo"; tabs "Tab_Clothes"/"Tab_Furniture", "Tab_Appliances",
    /// and the government office's "Tab_MENU" per workplace (Tab_Cluckers, Tab_Market, ...); the bank "Deposit100",
    /// "Deposit500", "DepositAll", the same for "Withdraw" and "PayLoan", "TakeLoan", "PayRent", "SeeBroker"; the broker
    /// "GoToBank"; the home "Relax", "KitchenKnives", "Goldfish"; the other apartment's offer "Rent". Menus are "BankMenu" etc.
    /// </summary>
    public static class BuildingMenus
    {
        public static List<Building> Build(Transform levelMenuCanvas)
        {
            var items = GameData.Items.Items;
            var menus = new List<Building>
            {
                BuildBank(levelMenuCanvas),
                BuildMarket(levelMenuCanvas, items),
                BuildGym(levelMenuCanvas, items),
                BuildUni(levelMenuCanvas),
                BuildInvestments(levelMenuCanvas, items),
                BuildPlayerHousing(levelMenuCanvas, items),
                BuildRentableApartment(levelMenuCanvas),
                Menu<TechStartup>(levelMenuCanvas, "TechStartupMenu", BuildingType.TechStartup),
                BuildCluckers(levelMenuCanvas, items),
                BuildClothing(levelMenuCanvas, items),
                BuildApplianceStore(levelMenuCanvas, items),
                BuildCulture(levelMenuCanvas, items)
            };
            menus.Add(BuildGovernment(levelMenuCanvas, menus));
            return menus;
        }

        private static Bank BuildBank(Transform canvas)
        {
            var bank = Menu<Bank>(canvas, "BankMenu", BuildingType.Bank);
            BankButton[] Row(string action, params string[] labels) =>
                labels.Select(label => NewBankButton(bank.transform, action + label.TrimStart('$'), label)).ToArray();
            var deposit = Row("Deposit", "$100", "$500", "All");
            Set(bank, "_depositButtons", deposit);
            Set(bank, "_withdrawButtons", Row("Withdraw", "$100", "$500", "All"));
            Set(bank, "_loanButton", NewBankButton(bank.transform, "TakeLoan", "$0"));
            Set(bank, "_payLoanButtons", Row("PayLoan", "$100", "$500", "All"));
            Set(bank, "_moneySprites", Enumerable.Range(0, 6).Select(i => new Sprite { name = "Money" + i }).ToArray());
            Named(bank, "_seeBrokerButton", "SeeBroker");

            var open = Node("OpenEnvelope", bank.transform);
            var payRent = NewButton(open.transform, "PayRent");
            payRent.gameObject.AddComponent<PayRentButton>();
            var closed = Node("ClosedEnvelope", bank.transform);
            Set(bank, "_rentEnvelope", new Bank.RentEnvelope
            {
                OpenEnvelope = open,
                ClosedEnvelope = closed,
                PayRentButton = payRent,
                DueRentLabel = Add<Text>("DueRent", open.transform),
                OwedRentLabel = Add<Text>("OwedRent", closed.transform)
            });
            open.SetActive(false);
            closed.SetActive(false);
            Set(bank, "_firstSelectedObject", deposit[0].gameObject);
            return bank;
        }

        private static Market BuildMarket(Transform canvas, List<Item> items)
        {
            var market = Menu<Market>(canvas, "MarketMenu", BuildingType.Market);
            var goods = items.Where(i => i.Source == BuildingType.Market && (i is RefrigeratorFoodItem || i.Id == Market.LotteryTicketId));
            return ItemMenu(market, "_marketItems", goods);
        }

        private static Gym BuildGym(Transform canvas, List<Item> items) =>
            ItemMenu(Menu<Gym>(canvas, "GymMenu", BuildingType.Gym), "_itemButtons", items.OfType<GymItem>());

        private static Cluckers BuildCluckers(Transform canvas, List<Item> items) =>
            ItemMenu(Menu<Cluckers>(canvas, "CluckersMenu", BuildingType.FastFood), "_foodItems", items.OfType<FoodItem>());

        private static Culture BuildCulture(Transform canvas, List<Item> items) =>
            ItemMenu(Menu<Culture>(canvas, "CultureMenu", BuildingType.Culture), "_cultureItems", items.OfType<CultureItem>());

        private static Clothing BuildClothing(Transform canvas, List<Item> items)
        {
            var clothing = Menu<Clothing>(canvas, "ClothingMenu", BuildingType.Clothing);
            var forSale = items.Where(i => i.Source == BuildingType.Clothing).ToList();
            return TabMenu(clothing, ("Clothes", forSale.OfType<ClothesItem>()), ("Furniture", forSale.OfType<ApartmentItem>()));
        }

        private static ApplianceStore BuildApplianceStore(Transform canvas, List<Item> items)
        {
            var store = Menu<ApplianceStore>(canvas, "ApplianceStoreMenu", BuildingType.Appliances);
            return TabMenu(store, ("Appliances", items.OfType<ApartmentItem>().Where(i => i.Source == BuildingType.Appliances)));
        }

        private static Uni BuildUni(Transform canvas)
        {
            var uni = Menu<Uni>(canvas, "UniversityMenu", BuildingType.University);
            var tree = Node("SkillTree", uni.transform);
            var skills = new List<EducationSkill>();
            foreach (var education in GameData.Educations)
            {
                var button = NewButton(tree.transform, "Study_" + education.Type);
                button.gameObject.AddComponent<Shadow>();
                var badge = Add<Image>("Badge", button.transform);
                var skill = button.gameObject.AddComponent<EducationSkill>();
                Set(skill, "_type", education.Type);
                Set(skill, "_prerequisite", education.Prerequisit);
                Set(skill, "_prerequisiteAlt", education.AltPrerequisit);
                Set(skill, "_button", button);
                Set(skill, "_badge", badge);
                Set(skill, "_badgeLevelLabel", Add<Text>("BadgeLevel", badge.transform));
                Set(skill, "_buttonEffects", button.GetComponent<ButtonEffects>());
                badge.gameObject.SetActive(false);
                skills.Add(skill);
            }
            Set(uni, "_skills", skills);

            var bubble = Get<GameObject>(uni, "_enrollBubble");
            bubble.name = "EnrollBubble";
            var question = Add<LocalizationParamsManager>("EnrollText", bubble.transform);
            Set(uni, "_enrollBubbleText", question.GetComponent<Localize>());
            Set(uni, "_localizationParams", question);
            Set(uni, "_enrollYesButton", NewButton(bubble.transform, "EnrollYes"));
            Set(uni, "_enrollNoButton", NewButton(bubble.transform, "EnrollNo"));
            bubble.SetActive(false);
            Set(uni, "_firstSelectedObject", skills.Count > 0 ? skills[0].gameObject : uni.AiGetExitButton().gameObject);
            return uni;
        }

        private static Buildings.Investments BuildInvestments(Transform canvas, List<Item> items)
        {
            var broker = Menu<Buildings.Investments>(canvas, "InvestmentsMenu", BuildingType.Investments);
            Named(broker, "_goToBankButton", "GoToBank");
            // No code wires the buy button: buying is clicking an investment.
            Get<Button>(broker, "_buyButton").gameObject.SetActive(false);
            var buttons = new List<InvestmentButton>();
            foreach (var investment in items.OfType<InvestmentItem>())
            {
                var button = NewButton(broker.transform, "Invest_" + Short(investment.Name).Replace("invest_", ""));
                var investmentButton = button.gameObject.AddComponent<InvestmentButton>();
                investmentButton.Investment = investment;
                Set(investmentButton, "Button", button);
                Set(investmentButton, "Image", button.GetComponent<Image>());
                investmentButton.ButtonEffects = button.GetComponent<ButtonEffects>();
                investmentButton.Checkmark.gameObject.SetActive(false);
                buttons.Add(investmentButton);
            }
            Set(broker, "_investmentButtons", buttons);
            var chart = Node("Chart", broker.transform);
            var pylons = Enumerable.Range(1, 7).Select(week => Node("Pylon" + week, chart.transform)).ToList();
            Set(broker, "_pylons", pylons.Select(p => p.AddComponent<Image>().rectTransform).ToList());
            Set(broker, "_pylonLabels", pylons.Select(p => Add<Text>("Price", p.transform)).ToList());
            Set(broker, "_weekLabels", pylons.Select(p => Add<Text>("Week", p.transform)).ToList());
            Set(broker, "_firstSelectedObject", buttons[0].gameObject);
            return broker;
        }

        private static PlayerHousing BuildPlayerHousing(Transform canvas, List<Item> items)
        {
            var home = Menu<PlayerHousing>(canvas, "PlayerHousingMenu", BuildingType.Housing);
            var relax = Named(home, "_relaxButton", "Relax");
            Get<GameObject>(home, "_shittyBackground").SetActive(false);
            Get<GameObject>(home, "_fancyBackground").SetActive(false);
            Set(home, "_shittyStaticItems", new List<GameObject> { Node("CheapFurniture", home.transform, false) });
            Set(home, "_fancyStaticItems", new List<GameObject> { Node("FancyFurniture", home.transform, false) });
            Set(home, "_fancyEasterEggImages", new[] { Add<Image>("EasterEgg", home.transform, false) });

            var room = Node("Room", home.transform);
            var appliances = new List<PlayerApartmentAppliance>();
            foreach (var item in items.OfType<ApartmentItem>())
            {
                var appliance = Add<PlayerApartmentAppliance>("Appliance_" + Short(item.Name), room.transform);
                Set(appliance, "_type", item);
                appliances.Add(appliance);
            }
            Set(home, "_apartmentAppliances", appliances);

            // The easter eggs: art clicked five times plays an animation.
            foreach (var egg in new[] { "_easterEggSkeleton", "_easterEggSkeletonJojo" })
            {
                var skeleton = Get<SkeletonGraphic>(home, egg);
                skeleton.AnimationState.SetAnimation(0, "animation", false);
                skeleton.enabled = false;
            }
            NewButton(home.transform, "KitchenKnives").onClick.AddListener(home.OnKitchenKnivesClick);
            NewButton(home.transform, "Goldfish").onClick.AddListener(home.OnGoldfishClick);
            Set(home, "_firstSelectedObject", relax.gameObject);
            return home;
        }

        private static RentableApartment BuildRentableApartment(Transform canvas)
        {
            var offer = Menu<RentableApartment>(canvas, "RentableApartmentMenu", BuildingType.SleepLocation);
            Set(offer, "_firstSelectedObject", Named(offer, "_rentButton", "Rent").gameObject);
            return offer;
        }

        private static GovernmentBuilding BuildGovernment(Transform canvas, List<Building> menus)
        {
            var government = Menu<GovernmentBuilding>(canvas, "GovernmentMenu", BuildingType.GovernmentOffice);
            // A tab per building with jobs (the unemployed "job" has no workplace)
            menus = menus.Append(government).ToList();
            var workplaces = GameData.Jobs.Jobs.Select(job => menus.Find(menu => menu.Type == job.Location)).OfType<WorkBuilding>().Distinct().ToList();
            Set(government, "_buildings", workplaces.Select(menu => menu.Type).ToList());
            var tabs = workplaces.Select(menu => NewTab(government.transform, menu.name.Replace("Menu", ""))).ToList();
            Set(government, "_tabs", tabs);
            Set(government, "_contents", new List<GameObject>());
            Set(government, "_firstButtons", new List<GameObject>());

            var content = Node("JobList", Node("Contents", government.transform).transform);
            content.AddComponent<TabContent>();
            var button = NewButton(content.transform, "JobButton");
            var colors = button.gameObject.AddComponent<ButtonStateColorEffects>();
            Set(colors, "Button", button);
            colors.States = new List<Color> { Color.white, Color.white, Color.white };
            var jobButton = button.gameObject.AddComponent<JobApplicationButton>();
            Set(jobButton, "_governmentBuilding", government);
            Set(jobButton, "_button", button);
            Set(jobButton, "_colorEffects", colors);
            Get<LocalizationParamsManager>(jobButton, "_salaryLabel").GetComponent<Localize>().Term = "{[SALARY]}";
            button.gameObject.AddComponent<JobButtonName>();
            Set(government, "_contentDummy", content);
            Set(government, "_jobButtonDummy", jobButton);

            // The job's requirements: the education image sits in a box that hides when none is needed.
            var info = Get<GameObject>(government, "_jobInfoContent");
            info.name = "JobInfo";
            var education = Node("Education", info.transform);
            Set(government, "_educationImage", Add<Image>("EducationIcon", education.transform));
            int educations = Enum.GetValues(typeof(EducationType)).Cast<int>().Max();
            Set(government, "_educationSprites", Enumerable.Range(1, educations).Select(i => new Sprite { name = ((EducationType)i).ToString() }).ToArray());
            Get<Image>(government, "_stampImage").gameObject.SetActive(false);
            return government;
        }

        /// <summary>A menu and what every menu has: its type, an exit button, a talk bubble with its text; a work
        /// building's work button.</summary>
        private static T Menu<T>(Transform canvas, string name, BuildingType type) where T : Building
        {
            var menu = Add<T>(name, canvas, false);
            Set(menu, "_type", type);
            Named(menu, "_exitButton", "Exit");
            var bubble = Get<GameObject>(menu, "_talkBubble");
            bubble.name = "TalkBubble";
            Add<Localize>("TalkText", bubble.transform);
            if (menu is WorkBuilding)
            {
                Named(menu, "_workButton", "Work");
                Set(menu, "_firstSelectedObject", menu.AiGetExitButton().gameObject);
            }
            return menu;
        }

        private static T ItemMenu<T>(T menu, string field, IEnumerable<Item> items) where T : WorkBuilding
        {
            var shelf = Node("Items", menu.transform);
            var buttons = items.Select(item => NewItemButton(shelf.transform, item)).ToList();
            Set(menu, field, buttons);
            Set(menu, "_firstSelectedObject", buttons[0].gameObject);
            return menu;
        }

        /// <summary>A shop with a tab per group of items; the contents are active until the menu first starts.</summary>
        private static T TabMenu<T>(T menu, params (string name, IEnumerable<Item> items)[] tabs) where T : WorkBuildingTabs
        {
            var contents = Node("Contents", menu.transform);
            var firstButtons = new List<GameObject>();
            var contentList = new List<GameObject>();
            foreach (var (name, items) in tabs)
            {
                var content = Node(name, contents.transform);
                var buttons = items.Select(item => NewItemButton(content.transform, item)).ToList();
                contentList.Add(content);
                firstButtons.Add(buttons[0].gameObject);
            }
            Set(menu, "_contents", contentList);
            Set(menu, "_tabs", tabs.Select(tab => NewTab(menu.transform, tab.name)).ToList());
            Set(menu, "_firstButtons", firstButtons);
            Set(menu, "_firstSelectedObject", firstButtons[0]);
            return menu;
        }

        private static ItemButton NewItemButton(Transform parent, Item item)
        {
            var button = NewButton(parent, "BuyItem_" + Short(item.Name));
            Add<Image>("Icon", button.transform);
            var priceTag = Node("PriceTag", button.transform);
            priceTag.AddComponent<Image>();
            var itemButton = button.gameObject.AddComponent<ItemButton>();
            Set(itemButton, "_item", item);
            Set(itemButton, "_priceUi", Add<Text>("Price", priceTag.transform));
            itemButton.DiscountMarker.gameObject.SetActive(false);
            return itemButton;
        }

        private static BankButton NewBankButton(Transform parent, string name, string label)
        {
            var button = NewButton(parent, name);
            Add<Text>("Label", button.transform).text = label;
            var bankButton = button.gameObject.AddComponent<BankButton>();
            Set(bankButton, "Button", button);
            bankButton.ButtonEffects = button.GetComponent<ButtonEffects>();
            return bankButton;
        }

        private static TabButton NewTab(Transform menu, string name)
        {
            var tabs = menu.Find("Tabs") ?? Node("Tabs", menu).transform;
            var tab = Node("Tab_" + name, tabs);
            Add<Image>("Icon", tab.transform);
            return tab.AddComponent<TabButton>();
        }

        /// <summary>A button with its image and the building buttons' effects (the CPU plays their click effect).</summary>
        private static Button NewButton(Transform parent, string name)
        {
            var go = Node(name, parent);
            go.AddComponent<Image>();
            go.AddComponent<ButtonEffects>();
            return go.GetComponent<Button>();
        }

        /// <summary>The placeholder button of a field, named for the screen.</summary>
        private static Button Named(Component target, string field, string name)
        {
            var button = Get<Button>(target, field);
            button.gameObject.name = name;
            return button;
        }

        /// <summary>A term without its kind: "k_item_burger" is "burger".</summary>
        internal static string Short(string term)
        {
            int kind = term.StartsWith("k_") ? term.IndexOf('_', 2) : -1;
            return (kind < 0 ? term : term.Substring(kind + 1)).Replace(' ', '_');
        }
    }

    /// <summary>Names a job button that GovernmentBuilding made from its dummy after the job it was given.</summary>
    public class JobButtonName : MonoBehaviour
    {
        private void Start()
        {
            var job = GetComponent<JobApplicationButton>().Job;
            if (job != null)
            {
                gameObject.name = "ApplyJob_" + BuildingMenus.Short(job.Name);
            }
        }
    }
}
