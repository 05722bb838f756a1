/*
 * Records one purchased investment: its item id, the price paid, the week of purchase and the
 * number of weeks until it pays out.
 */
using UnityEngine;

namespace Investments
{
    public class Investment
    {
        public readonly int Id;
        public readonly int Price;

        private readonly int _weekPurchased;
        private readonly int _returnTime;
        
        public Investment(int id, int weekPurchased, int price, int returnTime)
        {
            Id = id;
            Price = price;
            _weekPurchased = weekPurchased;
            _returnTime = returnTime;
        }

        public bool GetReturn(int week)
        {
            // True only in the exact week where elapsed weeks equal the return time; bought in
            // week 3 with return time 2, only week 5 matches.
            return week - _weekPurchased == _returnTime;
        }
    }
}
