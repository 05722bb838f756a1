/*
 * Fills a credits label from a text asset when invoked as an inspector button: it splits the text
 * into lines, trims each one and writes them back to the label, one per line.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace Menus
{
    public class AboutMenu : MonoBehaviour
    {
        public List<string> Backers;
        public Text BackersLabel;
        public TextAsset BackerList;

        [Button]
        public void AddBackers()
        {
            var backers = BackerList.text.Trim();
            var backersArray = backers.Split('\n');
            Debug.Log(backers);
            
            for (var i = 0; i < backersArray.Length; i++)
            {
                // Trimming each entry strips any carriage return left by splitting on '\n' alone,
                // so text with CRLF line endings still gives clean lines.
                backersArray[i] = backersArray[i].Trim();
                Debug.Log(backersArray[i]);
            }

            BackersLabel.text = string.Join("\n", backersArray);
        }
    }
}
