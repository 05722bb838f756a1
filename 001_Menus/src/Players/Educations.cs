/*
 * Keeps one Degree per education type for a player, using a custom key comparer and an initial
 * capacity of seven. Progress and completion are changed in place on the stored Degree objects,
 * which are reference types because the indexer results are mutated directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Educations;
using Types;
using Types.Comparers;

namespace Players
{
    [Serializable]
    public class Educations
    {
        public Educations()
        {
            _educations = new Dictionary<EducationType, Degree>(7, new EducationTypeComparer());
        }

        public bool HasDegree(EducationType educationType)
        {
            return _educations.ContainsKey(educationType);
        }

        /// <summary>
        /// Checks membership first, so an unknown type gives false, whereas GetProgress,
        /// AddToProgress and SetFinished throw on an unknown type.
        /// </summary>
        public bool HasFinished(EducationType educationType)
        {
            return HasDegree(educationType) && _educations[educationType].Finished;
        }

        /// <summary>
        /// Throws if a degree of the same type is already present.
        /// </summary>
        public void Add(Degree degree)
        {
            _educations.Add(degree.Education.Type, degree);
        }

        public int GetProgress(EducationType educationType)
        {
            return _educations[educationType].Progress;
        }

        public void AddToProgress(EducationType educationType)
        {
            _educations[educationType].Progress++;
        }

        public void SetFinished(EducationType educationType)
        {
            _educations[educationType].Finished = true;
        }

        public List<Degree> GetDegrees()
        {
            return _educations.Values.ToList();
        }

        public void Clear()
        {
            _educations.Clear();
        }
        
        private readonly Dictionary<EducationType, Degree> _educations;
    }
}
