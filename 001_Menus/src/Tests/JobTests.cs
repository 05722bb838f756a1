using System;
using System.Collections.Generic;
using System.Linq;
using Jobs;
using Level;
using Network;
using Network.NetworkData;
using UnityEngine;

namespace Tests
{
    public class JobTests : MonoBehaviour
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
                Debug.Log("Running Tests from JobTests" +
                          "\n-----------------------");
                
                All_Jobs_Have_Unique_Ids().OutputResults();
                Debug.Log("+++++++++++++++++++++" +
                          "\nTests from JobTests are done");
            }
        }

        private TestResults All_Jobs_Have_Unique_Ids()
        {
            HashSet<int> jobIds = new HashSet<int>();

            foreach (Job job in _levelManager.JobManager.GetJobs())
            {
                if (jobIds.Contains(job.Id))
                {
                    return new TestResults(false, "Two jobs share the same id!");
                }

                jobIds.Add(job.Id);
            }

            return new TestResults(true, "No two jobs share the same id.");
        }
    }
}
