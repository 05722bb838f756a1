using System.Collections.Generic;
using Items;
using Level;
using UnityEngine;

namespace Tests
{
    public class ApplianceTests : MonoBehaviour
    {
        private LevelManager _levelManager;

        private void Awake()
        {
            _levelManager = GameObject.FindGameObjectWithTag("Level").GetComponent<LevelManager>();
        }

        private void Update()
        {
            if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.R))
            {
                Debug.Log("Running Tests from ApplianceTests" +
                              "\n-----------------------");
                Appliances_Have_Unique_Ids().OutputResults();
                Debug.Log("+++++++++++++++++++++" + 
                              "\nTests from ApplianceTests are done");
            }
        }

        private TestResults Appliances_Have_Unique_Ids()
        {
            List<ApartmentItem> apartmentItems = _levelManager.ItemManager.ApartmentItems;
            HashSet<int> appIds = new HashSet<int>();

            foreach (ApartmentItem app in apartmentItems)
            {
                if (appIds.Contains(app.Id))
                {
                    return new TestResults(false, "Two appliances share the same id!");
                }

                appIds.Add(app.Id);
            }

            return new TestResults(true, "No two appliances share the same id.");
        }
    }
}
