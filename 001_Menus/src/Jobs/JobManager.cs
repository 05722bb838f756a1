/*
 * Builds lookup tables over the jobs held by a JobStorage asset. On Awake it groups the jobs by
 * location building and maps fixed icon keys to the serialized sprite list by position. The
 * lookups by id, by building and by icon key read these tables, so they depend on Awake having run
 * first. Once per round, SetJobOpenings rerolls which jobs a given player sees as unavailable.
 */
using System.Collections.Generic;
using Data;
using Players;
using Sirenix.OdinInspector;
using Types;
using Types.Comparers;
using UnityEngine;

using Random = UnityEngine.Random;

namespace Jobs
{
    public class JobManager : SerializedMonoBehaviour
    {
        [SerializeField]
        private JobStorage _jobStorage;
        [SerializeField]
        private List<Sprite> _sprites;
        [SerializeField]
        private Dictionary<string, Sprite> _jobSprites;

        /// <summary>
        /// Jobs grouped by their Location, filled once in Awake with a BuildingTypeComparer for key
        /// equality.
        /// </summary>
        private Dictionary<BuildingType, List<Job>> _jobLists;
        private List<Job> _jobs;

        public List<Job> GetJobs()
        {
            return _jobs;
        }
        
        /// <summary>
        /// Linear scan over all jobs. Returns the first job with a matching id, or null when none
        /// matches.
        /// </summary>
        public Job GetJob(int id)
        {
            foreach (Job job in _jobs)
            {
                if (job.Id == id)
                {
                    return job;
                }
            }
            return null;
        }

        private void Awake()
        {
            _jobSprites = new Dictionary<string, Sprite>(12);
            // The storage's list is used directly, so GetJobs returns that same list to callers.
            _jobs = _jobStorage.Jobs;
            _jobLists = new Dictionary<BuildingType, List<Job>>(8, new BuildingTypeComparer());
            foreach (Job job in _jobs)
            {
                if (!_jobLists.ContainsKey(job.Location))
                {
                    var jobs = new List<Job>();
                    _jobLists.Add(job.Location, jobs);
                }

                _jobLists[job.Location].Add(job);
            }

            // Assigns sprites by index, so the inspector list must hold at least 12 sprites in
            // exactly this key order. The list is dropped afterwards because only the dictionary
            // is read from then on.
            _jobSprites["academic"] = _sprites[0];
            _jobSprites["business"] = _sprites[1];
            _jobSprites["butcher"] = _sprites[2];
            _jobSprites["computers"] = _sprites[3];
            _jobSprites["food"] = _sprites[4];
            _jobSprites["janitor"] = _sprites[5];
            _jobSprites["manager"] = _sprites[6];
            _jobSprites["manager_plus"] = _sprites[7];
            _jobSprites["sales"] = _sprites[8];
            _jobSprites["security"] = _sprites[9];
            _jobSprites["tech"] = _sprites[10];
            _jobSprites["trainer"] = _sprites[11];
            _sprites = null;
        }

        /// <summary>
        /// For a known building this returns the stored list itself, so changes made by the caller
        /// alter the table. A building with no jobs gets a new empty list.
        /// </summary>
        public List<Job> GetJobs(BuildingType type)
        {
            List<Job> jobs = new List<Job>();
            if (_jobLists.ContainsKey(type))
            {
                jobs = _jobLists[type];
            }

            return jobs;
        }

        public Sprite GetSpriteForJob(Job job)
        {
            // Throws KeyNotFoundException when the job's IconType is not one of the twelve keys
            // set in Awake.
            return _jobSprites[job.IconType];
        }

        public void SetJobOpenings(Player player)
        {
            // Clearing first means last round's closures never carry over. Each job then gets its
            // own independent roll. Example: with NoOpeningsChance 0.25, a draw of 0.2 closes the
            // job and a draw of 0.3 leaves it open.
            player.UnavailableJobIds.Clear();
            foreach (Job job in _jobs)
            {
                if (Random.Range(0f, 1f) <= job.NoOpeningsChance)
                {
                    player.UnavailableJobIds.Add(job.Id);
                }
            }
        }

        public void SetJobOpenings(Dictionary<int, bool> openings)
        {
        }
    }
}
