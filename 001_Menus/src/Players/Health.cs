/*
 * Holds a player's health score, floored at zero by AddScore and RemoveScore but not by SetScore.
 * Its ToString text is what Player.ToString prints for health.
 */
using System;

namespace Players
{
    [Serializable]
    public class Health
    {
        public Health(int score) {
            _score = score;
        }

        public int Score => _score;

        public void AddScore(int value) {
            _score += value;

            if (_score < 0)
            {
                _score = 0;
            }
        }

        /// <summary>
        /// Removing more than the current score leaves 0; for example, 5 minus 8 gives 0 rather
        /// than -3.
        /// </summary>
        public void RemoveScore(int value) {
            _score -= value;

            if (_score < 0)
            {
                _score = 0;
            }
        }

        public void SetScore(int value) {
            _score = value;
        }

        public override string ToString() {
            return "Health: " + _score;
        }

        private int _score = 0;
    }
}
