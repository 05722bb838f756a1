/*
 * Holds the game's activities as an editor asset in three groups: regular, static and story. Each
 * group is backed by an id dictionary, which Odin's SerializedScriptableObject can serialize.
 * AddItem and Overwrite fill the regular and story lists, routing an activity to the story list
 * when it has a story and a positive chapter. Every added activity also goes into the main
 * dictionary. Lookups try the main dictionary before the static one, and the static collections
 * are only read or cleared here, never filled.
 */
using System.Collections.Generic;
using Activities.Types;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Data
{
    [CreateAssetMenu(menuName = "Indiana/Activity Storage")]
    public class ActivityStorage : SerializedScriptableObject
    {
        /// <summary>
        /// Regular activities in the order they were added; story activities never enter this list.
        /// </summary>
        [SerializeField] private List<Activity> _activities;
        /// <summary>
        /// Id index for both regular and story activities, so any added activity can be found by id
        /// whichever list holds it.
        /// </summary>
        [SerializeField] private Dictionary<int, Activity> _activityDictionary;
        [SerializeField] private List<Activity> _staticActivities;
        [SerializeField] private Dictionary<int, Activity> _staticActivityDictionary;
        /// <summary>
        /// Story activities, re-sorted by story and then chapter after each add.
        /// </summary>
        [SerializeField] private List<Activity> _storyActivities;

        /// <summary>
        /// When a field is null, these properties return a new empty list each time without keeping
        /// it, so adding to that list does not change the storage.
        /// </summary>
        public List<Activity> Activities => _activities ?? new List<Activity>();
        public List<Activity> StaticActivities => _staticActivities ?? new List<Activity>();
        public List<Activity> Stories => _storyActivities ?? new List<Activity>();

        /// <summary>
        /// Checks the regular/story dictionary first and then the static one, so an id present in
        /// both resolves to the non-static activity. Unlike GetItem it does not check the
        /// dictionaries for null, and it logs an error before returning null when the id is absent.
        /// </summary>
        public Activity GetActivityById(int id)
        {
            if (_activityDictionary.ContainsKey(id))
            {
                return _activityDictionary[id];
            }

            if (_staticActivityDictionary.ContainsKey(id))
            {
                return _staticActivityDictionary[id];
            }
            
            Debug.LogError("Can't find Activity " + id + " in Database!");
            return null;
        }

        /// <summary>
        /// Editor button that creates any null collection and then empties all five, leaving the
        /// asset with empty but non-null collections that later lookups can index.
        /// </summary>
        [Button("Clear Storage", ButtonSizes.Gigantic)]
        private void ClearStorage()
        {
            if (_activities == null)
            {
                _activities = new List<Activity>();
            }

            if (_activityDictionary == null)
            {
                _activityDictionary = new Dictionary<int, Activity>();
            }
            
            if (_staticActivities == null)
            {
                _staticActivities = new List<Activity>();
            }

            if (_staticActivityDictionary == null)
            {
                _staticActivityDictionary = new Dictionary<int, Activity>();
            }

            if (_storyActivities == null)
            {
                _storyActivities = new List<Activity>();
            }
            
            _activities.Clear();
            _activityDictionary.Clear();
            _staticActivities.Clear();
            _staticActivityDictionary.Clear();
            _storyActivities.Clear();
        }

        /// <summary>
        /// Only the main dictionary is checked, so a static-only id reports false even though
        /// GetItem would return it.
        /// </summary>
        public bool ContainsItem(int id)
        {
            return _activityDictionary != null && _activityDictionary.ContainsKey(id);
        }

        /// <summary>
        /// Same lookup order as GetActivityById, but it tolerates null dictionaries and returns
        /// null without logging when nothing matches.
        /// </summary>
        public Activity GetItem(int id)
        {
            if (_activityDictionary != null && _activityDictionary.ContainsKey(id))
            {
                return _activityDictionary[id];
            }

            if (_staticActivityDictionary != null && _staticActivityDictionary.ContainsKey(id))
            {
                return _staticActivityDictionary[id];
            }

            return null;
        }

        /// <summary>
        /// Returns the stored regular activities whose Id appears nowhere in newItems, and removes
        /// nothing; story and static activities are not compared. Example: stored ids 1, 2, 3
        /// against new ids 2, 3, 4 give a result holding only id 1. The nested loop costs stored
        /// count times new count comparisons.
        /// </summary>
        public List<Activity> RemoveMissingItems(List<Activity> newItems)
        {
            var missingItems = new List<Activity>(4);
            foreach (var activity in Activities)
            {
                var missing = true;
                foreach (var newItem in newItems)
                {
                    if (activity.Id == newItem.Id)
                    {
                        missing = false;
                        break;
                    }
                }
                
                if (missing)
                {
                    missingItems.Add(activity);
                }
            }

            return missingItems;
        }

        public void AddItem(Activity activity)
        {
            if (_activityDictionary == null)
            {
                _activityDictionary = new Dictionary<int, Activity>();
            }

            if (_activities == null)
            {
                _activities = new List<Activity>();
            }
            
            if (_storyActivities == null)
            {
                _storyActivities = new List<Activity>();
            }
            
            // A repeated id is logged and skipped, so the first activity with that id stays.
            if (_activityDictionary.ContainsKey(activity.Id))
            {
                Debug.Log("!!! Item" + activity.Header + " with id " + activity.Id + " already exists !!!");
                return;
            }

            // Example: Story 2 with Chapter 1 goes to the story list; Story -1 with any chapter,
            // or any story with Chapter 0, goes to the regular list.
            if (activity.Story != -1 && activity.Chapter > 0)
            {
                // It's a story activity, don't add it to activities, but to story
                _storyActivities.Add(activity);
                // Sorting after every add keeps the list in StoryOrdering. List.Sort is not
                // stable, so activities with equal story and chapter may swap places.
                _storyActivities.Sort(new StoryOrdering());
                
                // Story activities are still indexed here, so GetItem and ContainsItem find them
                // too.
                _activityDictionary.Add(activity.Id, activity);
                return;
            }

            _activities.Add(activity);
            _activityDictionary.Add(activity.Id, activity);
        }

        /// <summary>
        /// Replaces the regular list, story list and main dictionary with fresh ones and re-adds
        /// each activity through AddItem, while the static collections keep their contents. For a
        /// duplicate id the first activity wins, and the later one is logged with both headers.
        /// </summary>
        public void Overwrite(List<Activity> activities)
        {
            _activities = new List<Activity>();
            _activityDictionary = new Dictionary<int, Activity>(); 
            _storyActivities = new List<Activity>();
            foreach (var activity in activities)
            {
                if (_activityDictionary.ContainsKey(activity.Id))
                {
                    Debug.Log("!!! Trying to add Item: " + activity.Header + " but Item: " + _activityDictionary[activity.Id].Header +
                              " already exists with key " + activity.Id + " !!!");
                } 
                else AddItem(activity);
            }
        }

        /// <summary>
        /// Only regular activities count, so a storage holding just story or static activities
        /// reports empty.
        /// </summary>
        public bool IsEmpty()
        {
            return _activities == null || _activities.Count < 1;
        }
        
        /// <summary>
        /// Puts nulls first, then orders by Story ascending and by Chapter ascending within a
        /// story. Example: (story 1, chapter 3), (story 1, chapter 1) and (story 0, chapter 2) sort
        /// to (0,2), (1,1), (1,3).
        /// </summary>
        private class StoryOrdering: IComparer<Activity>
        {
            public int Compare(Activity x, Activity y)
            {
                if (x == null)
                {
                    return y == null ? 0 : -1;
                }
                
                if (y == null)
                {
                    return 1;
                }

                if (x.Story == y.Story)
                {
                    if (x.Chapter > y.Chapter)
                    {
                        return 1;
                    }

                    if (x.Chapter < y.Chapter)
                    {
                        return -1;
                    }

                    return 0;
                }
                
                if (x.Story > y.Story)
                {
                    return 1;
                }

                if (x.Story < y.Story)
                {
                    return -1;
                }

                return 0;
            }
        }
    }
}
