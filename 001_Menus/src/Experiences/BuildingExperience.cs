using System.Collections.Generic;
using Types;
using Types.Comparers;

namespace Experiences
{
    [System.Serializable]
    public class BuildingExperience
    {
        private const int BuildingCount = 8;
        private const int MaxXp = 400;

        private readonly Dictionary<BuildingType, int> _xps;

        public Dictionary<BuildingType, int> Xp => _xps;

        public BuildingExperience()
        {
            _xps = new Dictionary<BuildingType, int>(BuildingCount, new BuildingTypeComparer());
        }

        /// <summary>
        /// Pairs keys[i] with values[i], so values must be at least as long as keys. A repeated key
        /// makes Add throw, and values skip the MaxXp cap.
        /// </summary>
        public BuildingExperience(int[] keys, int[] values)
        {
            int count = keys.Length;
            _xps = new Dictionary<BuildingType, int>(count);
            for (int i = 0; i < count; i++)
            {
                _xps.Add((BuildingType)keys[i], values[i]);
            }
        }

        /// <summary>
        /// Determines the amount of XP to add. More XP is gained per level.
        /// </summary>
        public void AddXp(BuildingType type)
        {
            // Gain grows with the current level: 0-99 XP adds 4, 100-199 adds 5, 200-299 adds 6,
            // 300 or more adds 7.
            switch (Level(type))
            {
                case 1:
                    AddXp(type, 4);
                    break;
                case 2:
                    AddXp(type, 5);
                    break;
                case 3:
                    AddXp(type, 6);
                    break;
                default:
                    AddXp(type, 7);
                    break;
            }
        }

        /// <summary>
        /// Adds a specific amount of XP.
        /// </summary>
        public void AddXp(BuildingType type, int xp)
        {
            if (!_xps.ContainsKey(type))
            {
                _xps.Add(type, 0);
            }

            _xps[type] += xp;

            // Caps at 400, so AddXp never lifts Level past 5. Only the top is bounded; a negative
            // amount can drop the total below zero.
            if (_xps[type] > MaxXp)
                _xps[type] = MaxXp;
        }

        /// <summary>
        /// Unlike AddXp, stores the value as given, with no cap.
        /// </summary>
        public void SetXp(BuildingType type, int xp)
        {
            if (!_xps.ContainsKey(type))
            {
                _xps.Add(type, xp);
            }
            else
            {
                _xps[type] = xp;
            }
        }

        /// <summary>
        /// Converts a level strength for a building to an XP value.
        /// </summary>
        public static int XpForLevel(int level)
        {
            // Matches Level at level boundaries: level 3 needs 200 XP, and Level reads 200 as 3.
            return (level - 1) * 100;
        }

        public int Level(BuildingType type)
        {
            int level = 1;
            if (_xps.ContainsKey(type))
            {
                // Integer division: 250 XP gives 1 + 2 = 3.
                level += (_xps[type] / 100);
            }

            return level;
        }

        public int GetXp(BuildingType type)
        {
            if (!_xps.ContainsKey(type))
            {
                return 0;
            }

            return _xps[type];
        }

        /// <summary>
        /// Compares the experience of a building to see if there's a match.
        /// </summary>
        /// <param name="type">The type of building XP to use.</param>
        /// <param name="reqLevel">The level to compare.</param>
        /// <returns>True if the building is at or above the required level.</returns>
        public bool CompareExperience(BuildingType type, int reqLevel)
        {
            // We don't store energy, so just return true.
            if (type == BuildingType.None)
            {
                return true;
            }
            
            // Starting at 0 means a type with no entry, or an empty dictionary, counts as level 1.
            int xp = 0;
            if (type != BuildingType.Smithy)
            {
                if (_xps.ContainsKey(type))
                    xp = _xps[type];
            }
            else
            {
                // Toolsmithy uses the greatest value in the smithies. (a little broken but hey)
                foreach (int value in _xps.Values)
                {
                    // Smithy takes the highest XP across every stored building type.
                    if (value > xp)
                        xp = value;
                }
            }

            // Same conversion as Level: 350 XP becomes level 4.
            xp = xp / 100 + 1;

            return xp >= reqLevel;
        }

        public string ToString()
        {
            string s = "";
            foreach (KeyValuePair<BuildingType, int> keyValuePair in _xps)
            {
                s = $"{s}{keyValuePair.Key}: Lvl {Level(keyValuePair.Key)} ({keyValuePair.Value})\n";
            }

            return s;
        }
    }
}
