/*
 * Holds a player's stored food in a first-in, first-out queue: new items go to the back, and meals
 * and trimming take from the front. HasFridge decides whether RotFood wipes the store.
 */
using System;
using System.Collections.Generic;

namespace Players
{
    [Serializable]
    public class FoodStorage
    {
        public FoodStorage()
        {
            _storageQueue = new Queue<EdibleItem>(MaxStorage);
        }
        
        public FoodStorage(EdibleItem[] storage, bool hasFridge) {
            _storageQueue = new Queue<EdibleItem>(storage);
            HasFridge = hasFridge;
        }

        public void AddOne(int id, int weekNumber, int healthEffect) {
            _storageQueue.Enqueue(new EdibleItem(id, weekNumber, healthEffect));
        }

        public void AddMany(int quantity, int id, int weekNumber, int healthEffect) {
            for (int i = 0; i < quantity; i++)
            {
                AddOne(id, weekNumber, healthEffect);
            }
        }

        /// <summary>
        /// Queue.Dequeue throws on an empty queue, so callers check HasFood first.
        /// </summary>
        public EdibleItem GetFoodFromStorage() {
            return _storageQueue.Dequeue();
        }

        /// <summary>
        /// Without a fridge, any stored food is discarded and true is returned. With a fridge, or
        /// with an empty store, nothing changes and the result is false.
        /// </summary>
        public bool RotFood() {
            if (!HasFridge && _storageQueue.Count > 0) {
                _storageQueue.Clear();
                return true;
            }

            return false;
        }

        public bool HasFood() {
            return _storageQueue.Count > 0;
        }

        public int GetFoodCount() {
            return _storageQueue.Count;
        }

        /// <summary>
        /// Returns the live queue rather than a copy, so any change the caller makes alters the
        /// storage itself.
        /// </summary>
        public Queue<EdibleItem> GetStorage() {
            return _storageQueue;
        }

        /// <summary>
        /// Removes items from the front until at most foodCount remain and never adds any. With 4
        /// stored and foodCount 1, the three first-added items go; a negative count empties the
        /// store.
        /// </summary>
        public void AiUpdateFoodState(int foodCount) {
            foodCount = foodCount < 0 ? 0 : foodCount;

            while (_storageQueue.Count > foodCount) {
                _storageQueue.Dequeue();
            }
        }
        
        public class EdibleItem
        {
            public int Id;
            public int WeekNumber;
            public int HealthEffect;
            
            public EdibleItem(int id, int weekNumber, int healthEffect)
            {
                Id = id;
                WeekNumber = weekNumber;
                HealthEffect = healthEffect;
            }
        }

        private readonly Queue<EdibleItem> _storageQueue;
        public bool HasFridge;
        
        public const int MaxStorage = 4;
    }
}
