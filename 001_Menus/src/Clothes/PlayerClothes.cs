using System;
using Items;
using Types;

namespace Clothes
{
    /// <summary>
    /// The clothes a player wears. They wear out one week at a time (ClothesItem.Durability weeks)
    /// until the player is naked: a naked player can't work or study and gets the buy-clothes card.
    /// </summary>
    [Serializable]
    public class PlayerClothes
    {
        private ClothesType _current;
        private int _deterioration;
        private int _weeksNaked;

        /// <summary>
        /// Set by PlayerManager when the player wore the wrong clothes for the job last week.
        /// </summary>
        public bool WrongClothes;

        public ClothesType Current
        {
            get { return _current; }
        }

        /// <summary>
        /// Weeks of wear left in the current clothes.
        /// </summary>
        public int Deterioration
        {
            get { return _deterioration; }
        }

        public int WeeksNaked
        {
            get { return _weeksNaked; }
        }

        public PlayerClothes() : this(ClothesType.Naked, 0)
        {
        }

        public PlayerClothes(ClothesType current, int deterioration)
        {
            _current = current;
            _deterioration = deterioration;
        }

        public void ChangeClothes(ClothesItem clothes)
        {
            _current = clothes.Type;
            _deterioration = clothes.Durability;
            _weeksNaked = 0;
            WrongClothes = false;
        }

        /// <summary>
        /// True if the clothes are good enough for the required type.
        /// </summary>
        public bool CompareClothes(ClothesType required)
        {
            return _current >= required;
        }

        public bool IsNaked()
        {
            return _current == ClothesType.Naked;
        }

        /// <summary>
        /// True while the player has been naked this week and no one has paid for new clothes yet.
        /// </summary>
        public bool PlayerNeedsNewClothes()
        {
            return _weeksNaked > 0;
        }

        /// <summary>
        /// Someone gave the player money for clothes: no buy-clothes card this week.
        /// </summary>
        public void ResetNakedState()
        {
            _weeksNaked = 0;
        }

        public void RoundEnded()
        {
            if (!IsNaked())
            {
                _deterioration--;
                if (_deterioration <= 0)
                {
                    _deterioration = 0;
                    _current = ClothesType.Naked;
                }
            }

            if (IsNaked())
            {
                _weeksNaked++;
            }
        }
    }
}
