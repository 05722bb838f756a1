/*
 * Sorts every item in the item storage into per-category lists by its Source building type and,
 * for Clothes and Market sources, by its concrete type. The lists and lookup methods then serve
 * the rest of the game. Sorting happens in Awake, so the lists are complete for anyone reading
 * them from Start on. Items are appended to whatever the serialized lists already hold, and the
 * refrigerator's id is kept in a static field while its asset reference is dropped.
 */
using System;
using System.Collections.Generic;
using Data.LoadTextData;
using UnityEngine;
using UnityEngine.Serialization;

namespace Items
{
    using UnityEngine;
    
    public class ItemManager : MonoBehaviour
    {


        //Reference to the item id of the refrigerator
        public static int RefrigeratorId;

        public const float InitialItemBonusPercentage = 0.05f;

        [SerializeField] 
        private List<FoodItem> _fastFoodItems;

        [SerializeField] 
        private List<ApartmentItem> _applianceItems;

        [SerializeField] 
        private List<ApartmentItem> _furnitureItems;

        [SerializeField] 
        private List<MarketItem> _marketItems;

        [SerializeField] 
        private List<ClothesItem> _clothesItems;

        [SerializeField]
        private List<GymItem> _gymItems;

        [SerializeField]
        private List<CultureItem> _cultureItems;

        [SerializeField]
        private List<RefrigeratorFoodItem> _refrigeratorFoodItems;

        [SerializeField]
        private List<InvestmentItem> _investmentItems;

        /// <summary>
        /// The lottery ticket and newspaper are single items set in the inspector and are not
        /// sorted from storage.
        /// </summary>
        [SerializeField]
        private Item _lotteryTicket;

        [SerializeField]
        private Item _newspaper;
        
        [SerializeField]
        private Item _refrigerator;

        /// <summary>
        /// Source of all the sortable items; it is read once in Awake.
        /// </summary>
        [SerializeField]
        private ItemStorage _itemStorage;

        private void Awake()
        {
            // Only the id is kept, and nulling the reference means later code must use
            // RefrigeratorId; a missing refrigerator asset throws here.
            RefrigeratorId = _refrigerator.Id;
            _refrigerator = null; 
            
            //Add items to each building
            foreach (var item in _itemStorage.Items)
            {
                // Each case casts to its list's type, so an item whose concrete type does not
                // match its source throws InvalidCastException, and a source not listed throws
                // ArgumentOutOfRangeException.
                switch (item.Source)
                {
                    case Types.BuildingType.Appliance:
                        _applianceItems.Add((ApartmentItem)item);
                        break;
                    case Types.BuildingType.Clothes:
                        {
                            // Clothes-source items that are not a ClothesItem are treated as
                            // furniture and must be an ApartmentItem.
                            if (item is ClothesItem clothesItem)
                            {
                                _clothesItems.Add(clothesItem);
                            }
                            else
                            {
                                _furnitureItems.Add((ApartmentItem)item);
                            }
                        }
                        break;
                    case Types.BuildingType.FastFood:
                        _fastFoodItems.Add((FoodItem)item);
                        break;
                    case Types.BuildingType.Gym:
                        _gymItems.Add((GymItem)item);
                        break;
                    case Types.BuildingType.Invest:
                        _investmentItems.Add((InvestmentItem)item);
                        break;
                    case Types.BuildingType.Market:
                        // Market-source items split into refrigerator food or plain market items,
                        // and anything that is not refrigerator food must be a MarketItem.
                        if (item is RefrigeratorFoodItem refrigeratorItem)
                        {
                            _refrigeratorFoodItems.Add(refrigeratorItem);
                        }
                        else
                        {
                            _marketItems.Add((MarketItem)item);
                        }
                        break;
                    case Types.BuildingType.Culture:
                        _cultureItems.Add((CultureItem)item);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// These properties return the lists themselves, so changes made by callers show up here.
        /// </summary>
        public List<FoodItem> FastFoodItems => _fastFoodItems;

        /// <summary>
        /// ApartmentItems is the appliance list; furniture is in FurnitureItems.
        /// </summary>
        public List<ApartmentItem> ApartmentItems => _applianceItems;
        public List<ApartmentItem> FurnitureItems => _furnitureItems;
        public List<MarketItem> MarketItems => _marketItems;

        public List<ClothesItem> ClothesItems => _clothesItems;

        public List<GymItem> GymItems => _gymItems;

        public List<CultureItem> CultureItems => _cultureItems;

        public List<RefrigeratorFoodItem> RefrigeratorFoodItems => _refrigeratorFoodItems;

        public List<InvestmentItem> InvestmentItems => _investmentItems;

        public Item LotteryTicket => _lotteryTicket;
        public Item Newspaper => _newspaper;

        /// <summary>
        /// Linear search that returns the first item with the id, or null if none matches; the
        /// other id lookups below work the same way on their own lists.
        /// </summary>
        public FoodItem GetFoodItem(int id)
        {
            foreach (var food in _fastFoodItems)
            {
                if (food.Id == id)
                {
                    return food;
                }
            }

            return null;
        }

        public ApartmentItem GetApartmentItem(int id)
        {
            foreach (var apartmentItem in _applianceItems)
            {
                if (apartmentItem.Id == id)
                {
                    return apartmentItem;
                }
            }

            return null;
        }
        
        public ApartmentItem GetFurnitureItem(int id)
        {
            foreach (var furnitureItem in _furnitureItems)
            {
                if (furnitureItem.Id == id)
                {
                    return furnitureItem;
                }
            }

            return null;
        }

        public MarketItem GetMarketItem(int id)
        {
            foreach (var marketItem in _marketItems)
            {
                if (marketItem.Id == id)
                {
                    return marketItem;
                }
            }

            return null;
        }

        public ClothesItem GetClothesItem(int id)
        {
            foreach (var clothesItem in _clothesItems)
            {
                if (clothesItem.Id == id)
                {
                    return clothesItem;
                }
            }

            return null;
        }
        
        /// <summary>
        /// Returns the first clothes item of that type in storage order, or null.
        /// </summary>
        public ClothesItem GetClothesItem(Types.ClothesType type)
        {
            foreach (var clothesItem in _clothesItems)
            {
                if (clothesItem.Type == type)
                {
                    return clothesItem;
                }
            }

            return null;
        }
        
        public GymItem GetGymItem(int id)
        {
            foreach (var gymItem in _gymItems)
            {
                if (gymItem.Id == id)
                {
                    return gymItem;
                }
            }

            return null;
        }

        public CultureItem GetCultureItem(int id)
        {
            foreach (var cultureItem in _cultureItems)
            {
                if (cultureItem.Id == id)
                {
                    return cultureItem;
                }
            }

            return null;
        }

        public RefrigeratorFoodItem GetRefrigeratorFoodItem(int id)
        {
            foreach (var item in _refrigeratorFoodItems)
            {
                if (item.Id == id)
                {
                    return item;
                }
            }

            return null;
        }

        public InvestmentItem GetInvestmentItem(int id)
        {
            foreach (var item in _investmentItems)
            {
                if (item.Id == id)
                {
                    return item;
                }
            }

            return null;
        }
    }
}
