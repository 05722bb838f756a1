/*
 * Tracks a player's rent in two amounts: rent due this cycle and overdue rent that has built up
 * interest. OnNewWeekStarted drives the cycle: every fourth week, counting from week 0, the
 * apartment's rent becomes due. In any other week, unpaid due rent moves into the owed amount with
 * 35 percent interest. GetRentDeductible limits how much owed rent may come out of a salary.
 */
using System;
using Items;

namespace Players
{
    [Serializable]
    public class Rent
    {
        #region Constants

        private const float Interest = 1.35f;
        private const int DueWeek = 4;

        #endregion

        private int _dueRent;
        private int _owedRent;

        public int DueRent
        {
            get { return _dueRent; }
        }

        public int OwedRent
        {
            get { return _owedRent; }
        }
        
        public Rent(int dueRent, int owedRent)
        {
            _dueRent = dueRent;
            _owedRent = owedRent;
        }

        public Rent()
        {
            _dueRent = 0;
            _owedRent = 0;
        }
        
        public void OnNewWeekStarted(Apartment apartment, int weekNumber)
        {
            if (weekNumber % DueWeek == 0)
            {
                _dueRent = apartment.Rent;
            }
            else
            {
                if (DueRent == 0)
                    return;
                
                // The truncating cast drops fractions. For example, owed 0 and due 100 gives owed
                // 135. Due is then zeroed, so later weeks return early and add no further interest
                // until new rent falls due.
                _owedRent = (int) ((_owedRent + _dueRent) * Interest);
                _dueRent = 0;
            }
        }
        
        public void PayRent()
        {
            _dueRent = 0;
        }

        public void PayOwedRent(int amount)
        {
            _owedRent -= amount;
        }

        public int GetRentDeductible(int salary)
        {
            // Takes at most half the salary, using integer division. For example, salary 75 gives
            // 37: owed 20 returns 20, and owed 50 returns 37.
            var half = salary / 2;
            
            if (half < _owedRent)
                return half;
            
            return _owedRent;
        }
        
        public bool IsDue()
        {
            return _dueRent > 0;
        }

        public bool OwesRent()
        {
            return _owedRent > 0;
        }

        public void SetDueRent(int rentDue)
        {
            _dueRent = rentDue;
        }

        public void SetOwedRent(int rentOwed)
        {
            _owedRent = rentOwed;
        }
    }
}
