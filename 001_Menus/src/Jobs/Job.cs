/*
 * Defines a job as an editor-created asset with its location building, job type, required
 * education and clothes, required prior job level and building experience, a chance of having no
 * openings, and a base salary. The base salary is kept in a private field. Salary reads it scaled
 * by the current global inflation factor, and setting Salary stores the value unscaled. Because of
 * this, a value written and then read back can differ whenever inflation is not 1.
 */
using System;
using Level;
using Sirenix.OdinInspector;
using Types;
using UnityEngine;

namespace Jobs
{
    [CreateAssetMenu(menuName = "Indiana/Job")]
    public class Job : SerializedScriptableObject
    {
        /// <summary>
        /// Pairs a job type with a level that the inspector limits to 1 through 5.
        /// </summary>
        [Serializable]
        public class JobRequirement
        {
            [LabelWidth(55), HorizontalGroup("Group 1", 0, Width = 175)]
            public JobType Type = JobType.NONE;

            [LabelWidth(55), Range(1, 5), HorizontalGroup("Group 1", 0, Width = 175)]
            public int Level = 1;
        }

        [Serializable]
        public class ExperienceRequirement
        {
            [LabelWidth(55), HorizontalGroup("Group 1", 0, Width = 175)]
            public BuildingType Type = BuildingType.PLAYER_WIDGET;

            [LabelWidth(55), Range(1, 5), HorizontalGroup("Group 1", 0, Width = 175)]
            public int Level = 1;
        }

        public int Id;
        /// <summary>
        /// Base salary before inflation. Read it through Salary or GetInflatedSalary to get the
        /// amount in force this week.
        /// </summary>
        [SerializeField] private int _salary;
        public string Name;
        public BuildingType Location;
        public JobType Type;

        /// <summary>
        /// Probability from 0 to 1 that the job has no openings in a week.
        /// JobManager.SetJobOpenings marks the job unavailable when a random draw is at or below
        /// this value, so 1 always closes the job.
        /// </summary>
        public float NoOpeningsChance;

        [HideInInspector]
        public string IconType;

        [BoxGroup("Education Requirement"), HideLabel] [SerializeField]
        public EducationType RequiredEducation;

        [SerializeField] public bool RequiresBothTypes = false;
        public ClothesType RequiredClothes = ClothesType.SMALL;
        [BoxGroup("Job Requirement"), HideLabel] [SerializeField] public JobRequirement JobRequirementField;

        [BoxGroup("Experience Requirement"), HideLabel] [SerializeField]
        public ExperienceRequirement ExperienceRequirementField;

        public int Salary
        {
            get { return GetInflatedSalary(); }
            set { _salary = value; }
        }

        public int GetInflatedSalary()
        {
            // Example: a base of 240 at inflation 1.05 gives 252.0, which rounds to 252.
            return Mathf.RoundToInt(_salary * InflationState.Inflation);
        }
    }
}
