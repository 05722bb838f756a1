/*
 * Tracks one running XP total for jobs and keeps a cached level derived from it. IncreaseXp picks
 * a gain from the job's required level, clamps the total to MaxXp and refreshes the level, while
 * SetXp and the int constructor store the value as given and refresh it too. HasExperience reads
 * only the cached level, so every XP write goes through UpdateLevel.
 */
using Jobs;
using UnityEngine;

namespace Experiences
{
    [System.Serializable]
    public class JobExperience
    {
        /// <summary>
        /// Only IncreaseXp applies this cap, and 6400 reads as level 8, so levels 9 and 10 come
        /// only from values passed to SetXp or the int constructor.
        /// </summary>
        private const int MaxXp = 6400;

        private int _xp;
        private int _level;

        public int Xp => _xp;

        public JobExperience()
        {
            _xp = 0;
            _level = 1;
        }

        public JobExperience(int xp)
        {
            _xp = xp;
            UpdateLevel();
        }

        /// <summary>
        ///  This will take the provided job, determine what its experience should be
        /// and then update the level from the new experience.
        /// </summary>
        public void IncreaseXp(Job currentJob)
        {
            int xp;
            switch (currentJob.JobRequirementField.Level)
            {
                case 1:
                case 2:
                    xp = 4;
                    break;
                case 3:
                    xp = 8;
                    break;
                case 4:
                    xp = 16;
                    break;
                case 5:
                    xp = 24;
                    break;
                case 6:
                    xp = 40;
                    break;
                // Job levels above 6, and also zero or negative levels, fall here and give the
                // largest gain.
                default:
                    xp = 64;
                    break;
            }

            // Example: 6390 XP plus 40 from a level 6 job gives 6430, which is clamped to 6400,
            // and UpdateLevel maps that to level 8.
            _xp = Mathf.Min(_xp + xp, MaxXp);
            UpdateLevel();
        }

        /// <summary>
        /// The level that the experience reaches.
        /// </summary>
        private void UpdateLevel()
        {
            // Thresholds double up to 6400 and then step by 3200. A value exactly on a threshold
            // gets the higher level, so 100 XP is level 2.
            if (_xp < 100)
            {
                _level = 1;
            }
            else if (_xp < 200)
            {
                _level = 2;
            }
            else if (_xp < 400)
            {
                _level = 3;
            }
            else if (_xp < 800)
            {
                _level = 4;
            }
            else if (_xp < 1600)
            {
                _level = 5;
            }
            else if (_xp < 3200)
            {
                _level = 6;
            }
            else if (_xp < MaxXp)
            {
                _level = 7;
            }
            else if (_xp < 9600)
            {
                _level = 8;
            }
            else if (_xp < 12800)
            {
                _level = 9;
            }
            else
            {
                _level = 10;
            }
        }

        /// <summary>
        /// This determines if we are at or above the required level.
        /// </summary>
        public bool HasExperience(int reqLevel)
        {
            return _level >= reqLevel;
        }

        /// <summary>
        /// This will determine how much experience is required for a given level.
        /// </summary>
        public static int XpForLevel(int level)
        {
            // Returns the lower bound of each band in UpdateLevel; levels outside 1 to 10 return
            // 0, the same as level 1.
            switch (level)
            {
                case 1: return 0;
                case 2: return 100;
                case 3: return 200;
                case 4: return 400;
                case 5: return 800;
                case 6: return 1600;
                case 7: return 3200;
                case 8: return 6400;
                case 9: return 9600;
                case 10: return 12800;
                default: return 0;
            }
        }

        public void SetXp(int xp)
        {
            _xp = xp;
            UpdateLevel();
        }
    }
}
