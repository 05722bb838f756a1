/*
 * Holds a player's happiness score. AddScore and RemoveScore floor the result at zero with no
 * upper limit, while SetScore stores any value unchecked.
 */
using System;

namespace Players
{
    [Serializable]
    public class Happiness
    {
        public Happiness(int score) {
            _score = score;
        }

        public int Score => _score;

        /// <summary>
        /// A negative argument lowers the score, which is still floored at 0.
        /// </summary>
        public void AddScore(int happiness) {
            _score += happiness;

            if (_score < 0)
            {
                _score = 0;
            }
        }

        public void RemoveScore(int happiness) {
            _score -= happiness;

            if (_score < 0)
            {
                _score = 0;
            }
        }

        public void SetScore(int happiness) {
            _score = happiness;
        }
        
        private int _score;
    }
}
