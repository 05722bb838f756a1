/*
 * Plain field-only records for raw activity, item and job data, made of ints, strings, bools and
 * one float. Nothing here validates or converts the values.
 */
using System;

namespace Data
{
    public class RawActivityData
    {
        public int Id;
        public string Name;
        public string Type;
        public string Category;
        public int Tier;
        /// <summary>
        /// Each Min/Max pair is two independent fields; nothing here ensures Min does not exceed
        /// Max.
        /// </summary>
        public int MinHappiness;
        public int MaxHappiness;
        public int MinCash;
        public int MaxCash;
        public int MinFitness;
        public int MaxFitness;
        public int Time;
        public string Image;
        public string Education;
        public int ItemId;
        public bool TriggerIfItemMissing;
        public string Work;
        public int Story;
        public int Chapter;
    }
    
    /// <summary>
    /// Only the item record carries [Serializable], which Unity's serializer requires before it
    /// will store the class inside serialized fields or arrays; the activity and job records lack
    /// it.
    /// </summary>
    [Serializable]
    public class RawItemData
    {
        public int Id;
        public int Price;
        public int Food;
        public int Health;
        public int Happiness;
        public int ApartmentItem;
        public int Clothes;
        public int Durability;
        public string Building;
        public string Name;
        public string TranslationKey;
        public string Type;
    }

    public class RawJobData
    {
        public int Id;
        public int Salary;
        public string Building;
        public string Name;
        public string Type;
        
        public string WorkExperience;
        public int WorkLevel;
        public string JobExperience;
        public int JobLevel;
        public bool RequiresBoth;
        public string Clothes;
        public string Education;
        public string TranslationKey;
        
        public string Icon;
        public float NoOpenings;
    }
}
