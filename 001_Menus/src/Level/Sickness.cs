/*
 * Tracks three risk flags for a player (rotten food, hunger and stress) and turns them into a
 * random sick-or-not roll. Rotten food adds 0.65 to the chance, and hunger and stress add 0.2
 * each. IsSick draws a new random number on every call, so repeated calls with the same flags can
 * disagree.
 */
using System;
using Types;
using UnityEngine;

namespace Level
{
    [Serializable]
    public class Sickness
    {
        private bool _ateRottenFood;
        private bool _isHungry;
        private bool _isStressed;

        /// <summary>
        /// The constructor takes hasEaten but stores its inverse as the hunger flag.
        /// </summary>
        public Sickness(bool ateRottenFood, bool hasEaten, bool isStressed)
        {
            _ateRottenFood = ateRottenFood;
            _isHungry = !hasEaten;
            _isStressed = isStressed;
        }

        public Sickness()
        {
            _ateRottenFood = false;
            _isHungry = false;
            _isStressed = false;
        }

        public bool AteRottenFood
        {
            get { return _ateRottenFood; }
            set { _ateRottenFood = value; }
        }

        /// <summary>
        /// HasEaten and IsHungry are two views of the same field, so setting one changes the other.
        /// </summary>
        public bool HasEaten
        {
            get { return !IsHungry; }
            set { _isHungry = !value; }
        }

        public bool IsStressed
        {
            get { return _isStressed; }
            set { _isStressed = value; }
        }
        
        public bool IsHungry
        {
            get { return _isHungry; }
            set { _isHungry = value; }
        }
        
        /// <summary>
        /// The result ranges from 0 to 1.05. Example: hungry and stressed without rotten food gives
        /// 0.4.
        /// </summary>
        private float GetSicknessLevel()
        {
            float level = _ateRottenFood ? .65f : 0;
            if (IsHungry)
            {
                level += 0.2f;
            }

            if (_isStressed)
            {
                level += 0.2f;
            }
            
            return level;
        }
        
        public bool IsSick()
        {
            float sickChance = GetSicknessLevel();
            float randomNumber = UnityEngine.Random.Range(0f, 1f);
            // The comparison is strict, so a level of 0 is never sick, and 1.05 (all three flags)
            // is always sick.
            return (randomNumber < sickChance);
        }

        public void Reset()
        {
            _ateRottenFood = false;
            _isHungry = false;
            _isStressed = false;
        }
    }
}
