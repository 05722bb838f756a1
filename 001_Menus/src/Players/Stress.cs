/*
 * Tracks stress across rounds. During a round, any of four calming actions sets a flag. RoundEnded
 * then adds 1 to the level if no flag was set, or subtracts 1 if at least one was, with a floor of
 * 0. It then clears all flags, including GotBoostBenefitThisRound. The Set calls must come before
 * that round's RoundEnded. Aggravated keeps its value until the next RoundEnded.
 */
namespace Players
{
    public class Stress
    {
        private int _level;

        private bool _aggravated;
        private bool _relaxed;
        private bool _exercised;
        private bool _cultured;
        private bool _medicated;
        public bool GotBoostBenefitThisRound;

        public int Level
        {
            get { return _level; }
            set { _level = value; }
        }

        public bool Aggravated
        {
            get { return _aggravated; }
        }
        
        public bool Exercised
        {
            get { return _exercised; }
        }
        
        public bool Relaxed
        {
            get { return _relaxed; }
        }
        
        public bool Cultured
        {
            get { return _cultured; }
        }
        
        public bool Medicated
        {
            get { return _medicated; }
        }
        
        public Stress()
        {
            Level = 0;
        }

        public Stress(int level)
        {
            Level = level;
        }

        public void RoundEnded()
        {
            // Aggravated only when none of the four calming actions happened this round.
            _aggravated = !_relaxed && !_exercised && !_cultured && !_medicated;

            if (_aggravated)
                Level += 1;
            else
                Level -= 1;

            // The floor applies only here. For example, level 0 in a calm round stays 0 rather
            // than becoming -1.
            if (Level < 0)
                Level = 0;

            // All flags reset, so each round starts without any calming action counted.
            _relaxed = false;
            _exercised = false;
            _cultured = false;
            _medicated = false;
            GotBoostBenefitThisRound = false;
        }

        public void SetRelaxed()
        {
            _relaxed = true;
        }

        public void SetExercised()
        {
            _exercised = true;
        }

        public void SetCultured()
        {
            _cultured = true;
        }

        public void SetMedicated()
        {
            _medicated = true;
        }

        public bool StressReducing()
        {
            return _relaxed || _exercised || _cultured || _medicated;
        }
    }
}
