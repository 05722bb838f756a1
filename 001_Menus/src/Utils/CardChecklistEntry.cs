using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Utils
{
    /// <summary>
    /// Controls a prefab checkboxx entry
    /// </summary>
    public class CardChecklistEntry : MonoBehaviour
    {
        public GameObject TextEntryPrefab;

        public Transform TextEntryPrefabParent;

        public Image ArtworkImage;

        public Text ImageName;

        public List<Text> TextEntries;

        public void SetImage(Sprite image, string imgName)
        {
            ArtworkImage.sprite = image;
            ImageName.text = imgName;
        }

        public void AddUsage(string usage)
        {
            var textEntry = Instantiate(TextEntryPrefab, TextEntryPrefabParent).GetComponent<Text>();
            textEntry.text = usage;
            
            TextEntries.Add(textEntry);
        }
    }
}
