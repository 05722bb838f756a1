/*
 * Holds four fixed victory thresholds, one per DifficultyType, and checks players against them.
 * GetVictoryCondition picks the Condition, falling back to Short for any other value.
 * FulfillsWinningConditions compares a player's wealth, happiness score, health score and capped
 * education progress with that Condition. CheckForVictory runs the check over every player and
 * returns one winner, chosen by wallet funds. GetEducationScoreForPlayer turns the same degree
 * progress into a score scaled by the tier's value constant.
 */
using Educations;
using Types;
using Players;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Game
{
    public class Difficulty
    {
        /// <summary>
        /// These constants serve twice: as the wealth, health and (except Marathon) happiness
        /// thresholds, and as the top education score in GetEducationScoreForPlayer.
        /// </summary>
        public const int ShortValue = 1000;
        public const int MediumValue = 2000;
        public const int LongValue = 3000;
        public const int MarathonValue = 5000;

        private readonly Condition _shortCondition;
        private readonly Condition _longCondition;
        private readonly Condition _mediumCondition;
        private readonly Condition _marathonCondition;

        public Difficulty()
        {
            _shortCondition = new Condition
            {
                Type = DifficultyType.Short,
                Weeks = 10,
                Wealth = ShortValue,
                Happiness = ShortValue,
                Health = ShortValue,
                Education = 10
            };

            _mediumCondition = new Condition
            {
                Type = DifficultyType.Medium,
                Weeks = 20,
                Wealth = MediumValue,
                Happiness = MediumValue,
                Health = MediumValue,
                Education = 24
            };

            _longCondition = new Condition
            {
                Type = DifficultyType.Long,
                Weeks = 30,
                Wealth = LongValue,
                Happiness = LongValue,
                Health = LongValue,
                Education = 44
            };

            // Marathon differs from the other tiers: Weeks is -1 and Happiness is 8000 rather than
            // MarathonValue. Nothing in this class reads Weeks.
            _marathonCondition = new Condition
            {
                Type = DifficultyType.Marathon,
                Weeks = -1,
                Wealth = MarathonValue,
                Happiness = 8000,
                Health = MarathonValue,
                Education = 78
            };
        }

        /// <summary>
        /// A DifficultyType outside the four listed cases gets the Short thresholds rather than an
        /// error.
        /// </summary>
        public Condition GetVictoryCondition(DifficultyType difficulty)
        {
            switch (difficulty)
            {
                case DifficultyType.Short:
                    return _shortCondition;
                case DifficultyType.Medium:
                    return _mediumCondition;
                case DifficultyType.Long:
                    return _longCondition;
                case DifficultyType.Marathon:
                    return _marathonCondition;
                default:
                    return _shortCondition;
            }
        }

        public bool FulfillsWinningConditions(Player player, DifficultyType difficulty)
        {
            Condition condition = GetVictoryCondition(difficulty);

            // All four thresholds must be met, and evaluation stops at the first failure.
            // Education progress is capped at the threshold, so surplus progress can never exceed
            // it.
            return player.Wealth >= condition.Wealth &&
                   player.Happiness.Score >= condition.Happiness &&
                   GetEducationProgressForPlayer(player, difficulty) >= condition.Education &&
                   player.Health.Score >= condition.Health;
        }

        /// <summary>
        /// Sums Progress over every degree except Basic ones, then clamps the sum to the tier's
        /// Education threshold. For example, 15 progress on Short returns 10. This switch has no
        /// default case, so an unlisted difficulty returns the raw, unclamped sum.
        /// </summary>
        public int GetEducationProgressForPlayer(Player player, DifficultyType difficulty)
        {
            var degrees = player.Educations.GetDegrees();

            var counter = 0;

            foreach (Degree degree in degrees)
            {
                if (degree.Education.Type != EducationType.Basic)
                {
                    counter += degree.Progress;
                }
            }

            switch (difficulty)
            {
                case DifficultyType.Short:
                    counter = Math.Min(counter, _shortCondition.Education);
                    break;
                case DifficultyType.Medium:
                    counter = Math.Min(counter, _mediumCondition.Education);
                    break;
                case DifficultyType.Long:
                    counter = Math.Min(counter, _longCondition.Education);
                    break;
                case DifficultyType.Marathon:
                    counter = Math.Min(counter, _marathonCondition.Education);
                    break;
            }

            return counter;
        }

        /// <summary>
        /// Scales progress so that meeting the tier's Education threshold gives exactly the tier's
        /// value constant. For example, on Medium 12 progress gives 12 / 24 * 2000 = 1000, and 30
        /// progress gives 2500, which is capped to 2000. An unlisted difficulty keeps max 1 and
        /// multiplier 0, so it always scores 0.
        /// </summary>
        public int GetEducationScoreForPlayer(Player player, DifficultyType difficulty)
        {
            var degrees = player.Educations.GetDegrees();

            var max = 1;
            var scoreMultiply = 0;

            if (difficulty == DifficultyType.Short)
            {
                max = _shortCondition.Education;
                scoreMultiply = ShortValue;
            }
            else if (difficulty == DifficultyType.Medium)
            {
                max = _mediumCondition.Education;
                scoreMultiply = MediumValue;
            }
            else if (difficulty == DifficultyType.Long)
            {
                max = _longCondition.Education;
                scoreMultiply = LongValue;
            }
            else if (difficulty == DifficultyType.Marathon)
            {
                max = _marathonCondition.Education;
                scoreMultiply = MarathonValue;
            }

            // The float accumulator keeps counter / max from being integer division, which would
            // truncate to 0 below the threshold.
            var counter = 0.0f;

            foreach (Degree degree in degrees)
            {
                if (degree.Education.Type != EducationType.Basic)
                    counter += degree.Progress;
            }

            return Math.Min(Mathf.RoundToInt(counter / max * scoreMultiply), scoreMultiply);
        }

        public Player CheckForVictory(List<Player> players, DifficultyType difficulty)
        {
            // The 4 is only the initial capacity; the list grows if more players qualify.
            var winners = new List<Player>(4);

            foreach (Player player in players)
            {
                if (FulfillsWinningConditions(player, difficulty))
                    winners.Add(player);
            }

            if (winners.Count > 0)
            {
                // One forward pass carries the richest player toward the end: each slot is
                // overwritten by its predecessor when the predecessor has strictly more funds. For
                // example, funds [5, 10, 3] become [5, 10, 10], so the player with 10 wins. On
                // equal funds the later player in list order is kept.
                for (var i = 1; i < winners.Count; i++)
                {
                    Player previous = winners[i - 1];
                    Player current = winners[i];

                    if (previous.Wallet.Funds > current.Wallet.Funds) winners[i] = previous;
                }

                return winners[winners.Count - 1];
            }

            // No player meets the thresholds, so there is no winner this check.
            return null;
        }

        /// <summary>
        /// Condition is a value type, so callers of GetVictoryCondition receive a copy and cannot
        /// change the stored thresholds.
        /// </summary>
        public struct Condition
        {
            public DifficultyType Type;
            public int Weeks;
            public int Wealth;
            public int Happiness;
            public int Health;
            public int Education;
        }
    }
}
