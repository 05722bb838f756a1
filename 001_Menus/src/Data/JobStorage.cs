/*
 * Holds jobs as an editor asset in a list plus an id dictionary, which Odin's
 * SerializedScriptableObject serializes together. AddJob keeps the two in step by skipping
 * repeated ids. Overwrite adopts a given list and rebuilds the dictionary from it. Lookups go
 * through the dictionary and tolerate it being null.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Data
{
    [CreateAssetMenu(menuName = "Indiana/Job Storage")]
    public class JobStorage : SerializedScriptableObject
    {
        [SerializeField] private List<Jobs.Job> _jobs;
        [SerializeField] private Dictionary<int, Jobs.Job> _jobDictionary;
        
        /// <summary>
        /// Editor button that makes sure both collections exist and then empties them.
        /// </summary>
        [Button("Clear Storage", ButtonSizes.Gigantic)]
        private void ClearStorage()
        {
            if (_jobs == null)
            {
                _jobs = new List<Jobs.Job>();
            }
            
            if (_jobDictionary == null)
            {
                _jobDictionary = new Dictionary<int, Jobs.Job>();
            }

            _jobs.Clear();
            _jobDictionary.Clear();
        }
        
        #region Get / Add

        /// <summary>
        /// When the field is null, a new empty list is returned and not kept, so additions to it do
        /// not reach the storage.
        /// </summary>
        public List<Jobs.Job> Jobs => _jobs ?? new List<Jobs.Job>();

        public bool ContainsJob(int id)
        {
            return _jobDictionary != null && _jobDictionary.ContainsKey(id);
        }

        public Jobs.Job GetJob(int id)
        {
            if (_jobDictionary != null && _jobDictionary.ContainsKey(id))
            {
                return _jobDictionary[id];
            }

            return null;
        }

        /// <summary>
        /// Returns stored jobs whose Id is absent from newJobs and leaves the storage unchanged;
        /// for example, stored ids 1, 2 against new ids 2, 3 yield only the job with id 1.
        /// </summary>
        public List<Jobs.Job> RemoveMissingJobs(List<Jobs.Job> newJobs)
        {
            var missingJobs = new List<Jobs.Job>();
            foreach (var job in Jobs)
            {
                var missing = true;
                foreach (var newJob in newJobs)
                {
                    if (job.Id == newJob.Id)
                    {
                        missing = false;
                        break;
                    }
                }
                
                if (missing)
                {
                    missingJobs.Add(job);
                }
            }

            return missingJobs;
        }

        public void AddJob(Jobs.Job job)
        {
            if (_jobDictionary == null)
            {
                _jobDictionary = new Dictionary<int, Jobs.Job>();
            }

            if (_jobs == null)
            {
                _jobs = new List<Jobs.Job>();
            }
            
            // A repeated id is logged and skipped, keeping the first job with that id.
            if (_jobDictionary.ContainsKey(job.Id))
            {
                Debug.Log("!!! Job " + job.Name + " with id " + job.Id + " already exists !!!");
                return;
            }

            _jobs.Add(job);
            _jobDictionary.Add(job.Id, job);
        }

        public void Overwrite(List<Jobs.Job> jobs)
        {
            // Keeps a reference to the caller's list, not a copy, so later changes to that list
            // show up in Jobs. Duplicates stay in the list while the dictionary keeps the first:
            // ids 5, 7, 5 give three list entries and two keys, with 5 mapping to the first entry.
            _jobs = jobs;
            _jobDictionary = new Dictionary<int, Jobs.Job>(jobs.Count);
            foreach (var job in jobs)
            {
                if (_jobDictionary.ContainsKey(job.Id))
                {
                    Debug.Log("!!! Trying to add Job: " + job.Name + " but Job: " + _jobDictionary[job.Id].Name +
                              " already exists with key " + job.Id + " !!!");
                } 
                else _jobDictionary.Add(job.Id, job);
            }
        }

        /// <summary>
        /// Only the list is checked, not the dictionary.
        /// </summary>
        public bool IsEmpty()
        {
            return _jobs == null || _jobs.Count < 1;
        }
        #endregion
    }
}
