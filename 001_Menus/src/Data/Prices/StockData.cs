using System;

namespace Data.Prices
{
    /// <summary>
    /// The stock prices file (written by Utils.StockDataGenerator, read by Investments.InvestmentManager):
    /// for each investment item several price lists, one value a week.
    /// </summary>
    [Serializable]
    public class StockData
    {
        public Prices[] ItemPrices;
    }

    [Serializable]
    public class Prices
    {
        public int Id;
        public PriceList[] PriceList;
    }

    [Serializable]
    public class PriceList
    {
        public int[] Values;
    }
}
