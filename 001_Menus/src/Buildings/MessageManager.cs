using System.Text;
using Types;
using UnityEngine;

namespace Buildings
{
    /// <summary>
    /// Gives the I2 terms that the buildings show in their talk bubbles.
    /// A building message is "k_message_[building]_[key][variant]", e.g. k_message_bank_deposit2 or
    /// k_message_market_food1_3; an event message is "k_message_[event]", e.g. k_message_not_enough_time.
    /// </summary>
    public class MessageManager : MonoBehaviour
    {
        private const string TermPrefix = "k_message_";
        private const int VariantCount = 3;

        public static MessageManager Instance;

        private void Awake()
        {
            if (!Instance)
            {
                Instance = this;
            }
        }

        public string GetMessage(GameEventType eventType)
        {
            return TermPrefix + ToTermName(eventType.ToString());
        }

        public string GetRandomMessageForBuilding(BuildingType buildingType, string key)
        {
            return TermPrefix + ToTermName(buildingType.ToString()) + "_" + key + Random.Range(1, VariantCount + 1);
        }

        // NotEnoughTime -> not_enough_time, KFC -> kfc
        private static string ToTermName(string name)
        {
            var builder = new StringBuilder(name.Length + 8);

            for (var i = 0; i < name.Length; i++)
            {
                if (char.IsUpper(name[i]) && i > 0 && !char.IsUpper(name[i - 1]))
                {
                    builder.Append('_');
                }

                builder.Append(char.ToLowerInvariant(name[i]));
            }

            return builder.ToString();
        }
    }
}
