/*
 * Integer cash balance. AddFunds and RemoveFunds change it with no bounds check, and SetFunds
 * overwrites it. Callers should check Funds before removing money if a negative balance is not
 * wanted.
 */
using System;

namespace Players
{
    [Serializable]
    public class Wallet
    {
        private int _cash;
        
        public int Funds
        {
            get { return _cash; }
        }

        public Wallet()
        {
            _cash = 0;
        }
        
        public Wallet(int funds)
        {
            _cash = funds;
        }

        public void AddFunds(int funds)
        {
            _cash += funds;
        }

        public void RemoveFunds(int funds)
        {
            _cash -= funds;
        }

        public void SetFunds(int funds)
        {
            _cash = funds;
        }
    }
}
