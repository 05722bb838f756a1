using System;
using System.Collections;
using System.Collections.Generic;
using Activities.Types;
using Data;
using UnityEngine;
using UnityEngine.UI;

namespace Utils
{
    /// <summary>
    /// Responsible for collecting all cards and making checklist items out of them
    /// </summary>
    public class CardChecklist : MonoBehaviour
    {
        public Transform Checklist;
        public ActivityStorage Storage;
        public GameObject CardEntryPrefab;
        public Dictionary<string, CardChecklistEntry> Cards;
        public ScrollRect myScrollRect;


        private void Start()
        {
            Cards = new Dictionary<string, CardChecklistEntry>();

            var activities = new List<Activity>();
            activities.AddRange(Storage.Activities);
            activities.AddRange(Storage.StaticActivities);

            activities.Sort(new ActComp());
            
            foreach (var activity in activities)
            {
                CardChecklistEntry entry;

                if (Cards.ContainsKey(activity.Image.name))
                {
                    entry = Cards[activity.Image.name];
                }
                else
                {
                    var go = Instantiate(CardEntryPrefab, Checklist);
                    entry = go.GetComponent<CardChecklistEntry>();

                    Cards.Add(activity.Image.name, entry);

                    entry.SetImage(activity.Image, activity.Image.name);
                }

                entry.AddUsage(activity.Header.Replace("_header", ""));
            }

            StartCoroutine(MoveScroll());
        }

        private IEnumerator MoveScroll()
        {
            yield return new WaitForSeconds(1.1f);
            
            myScrollRect.verticalNormalizedPosition = 0;
        }

        private class ActComp : IComparer<Activity>
        {
            public int Compare(Activity ax, Activity ay)
            {
                if (ax == null)
                {
                    return -1;
                }

                if (ay == null)
                {
                    return 1;
                }

                var x = ax.Image.name.Trim().ToLower().Replace("card-", "");
                var y = ay.Image.name.Trim().ToLower().Replace("card-", "");

                var xx = Int32.Parse(x);
                var yy = Int32.Parse(y);

                return xx.CompareTo(yy);
            }
        }
    }
}
