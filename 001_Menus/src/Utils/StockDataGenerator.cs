using System.IO;
using Boo.Lang;
using Data.Prices;
using Items;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Utils
{
    /// <summary>
    /// Generates random price data
    /// </summary>
    public class StockDataGenerator : SerializedMonoBehaviour
    {
        // Statics which control the randomness of the Generator
        private const int PriceCount = 10;

        private const int WeekCount = 50; // 52 --> ,1% for each week, or as close as possible to this number

        private const float Volatility = 35;

        private static string Path => Resources.Root + "/price_data.json";

        public List<InvestmentItem> Items;

        public TextAsset Data;

        [Button("Generate Stock Data", ButtonSizes.Large)]
        private void GenerateData()
        {
            var stockData = new StockData();
            stockData.ItemPrices = new Prices[Items.Count];

            Debug.Log("+++ Generating Stock Data +++");

            for (var i = 0; i < Items.Count; i++)
            {
                var investmentItem = Items[i];

                // Container for prices for a whole item
                var itemPrices = new Prices();
                itemPrices.Id = investmentItem.Id;
                itemPrices.PriceList = new PriceList[PriceCount];

                // Generate several price lists for same item 
                for (var j = 0; j < PriceCount; j++)
                {
                    itemPrices.PriceList[j] = new PriceList();
                    itemPrices.PriceList[j].Values = GenerateData(WeekCount, investmentItem.BasePrice,
                        investmentItem.BasePrice * 5, Volatility);
                }

                stockData.ItemPrices[i] = itemPrices;

                Debug.Log($"+++ Generating a list of {PriceCount} prices for {investmentItem.Name} of week length {WeekCount} +++");
            }

            // Append data to a json file
            WriteString(JsonUtility.ToJson(stockData));

            Debug.Log("+++ Stock Data Generated +++");
        }

        private static int[] GenerateData(int count, int minPrice, int maxPrice, float volatility)
        {
            var timeSeries = new int[count];
            float currentPrice = Random.Range(minPrice, maxPrice + 1);

            for (var i = 0; i < count; ++i)
            {
                timeSeries[i] = (int) currentPrice;
                currentPrice = Mathf.Min(GetNextPrice(minPrice, maxPrice, currentPrice, volatility), maxPrice);
            }

            return timeSeries;
        }

        private static float GetNextPrice(int minPrice, int maxPrice, float oldPrice, float volatility)
        {
            float percent = 2 * volatility * Random.Range(0f, 1.0f);
            if (percent > volatility)
            {
                percent -= (2 * volatility);
            }

            float change = oldPrice * percent / 100;
            float newVal = oldPrice + change;

            if (newVal < minPrice)
            {
                newVal += Mathf.Abs(change) * 2;
            }
            else if (newVal > maxPrice)
            {
                newVal -= (Mathf.Abs(change) * 2);
            }

            return newVal;
        }

        private static void WriteString(string body)
        {
            StreamWriter writer = new StreamWriter(Path);
            writer.Write(body);
            writer.Close();

            Debug.Log($"+++ Writing to {Path} +++");
        }
    }
}
