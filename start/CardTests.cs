// The card test objects that Unity's test scene held, put in the "Main - 2D" scene by the start's "--card-tester": the
// CardTester (every listed card dealt into a scroll view), the CardChecklist (each card art with the cards that use it)
// and the Initializer, whose inspector button shows and hides them both.
using System.Collections.Generic;
using System.Linq;
using Activities;
using Tests;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using static Start.MenuParts;

namespace Start
{
    public static class CardTests
    {
        /// <summary>Builds the test objects; the scene's weekend card is the card prefab.</summary>
        public static void Build(ActivityCard cardPrefab)
        {
            var activities = GameData.Activities.Activities.Concat(GameData.Activities.StaticActivities).ToList();
            // The card art isn't shipped: each card gets a blank one of its own, named as the art was ("card-<number>")
            foreach (var activity in activities.Where(a => a.Image == null))
            {
                activity.Image = new Sprite { name = "card-" + activity.Id };
            }

            var tester = Add<CardTester>("CardTester", null);
            tester.gameObject.AddComponent<ScrollRect>();
            Place(tester, "ScrollViewContent", "Cards", tester.transform);
            tester.CardPrefab = cardPrefab;
            tester.Activities = activities.ToArray();

            var checklist = Add<CardChecklist>("CardChecklist", null);
            checklist.Storage = GameData.Activities;
            Place(checklist, "Checklist", "Entries", checklist.transform);
            var entry = Place(checklist, "CardEntryPrefab", "CardEntry", Node("Prefabs", checklist.transform, false).transform)
                .AddComponent<CardChecklistEntry>();
            entry.TextEntryPrefab.AddComponent<Text>();
            entry.TextEntries = new List<Text>();

            // Its Start hides the objects and removes it, as at play; switched off, its edit-mode button stays
            var initializer = Add<Initializer>("Initializer", null);
            initializer.enabled = false;
            initializer.Objects = new List<GameObject> { tester.gameObject, checklist.gameObject };
        }
    }
}
