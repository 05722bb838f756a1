/*
 * Tracks crime waves week by week and, while one is running, rolls muggings and burglaries against
 * players. OnWeekStarted advances the state and needs LevelManager set first. In AI games the
 * AiDirector's recording decides when waves start and end. Otherwise a chance that grows by 0.03
 * each quiet week triggers a wave with a randomly rolled duration. Online non-host clients skip
 * that roll, so their waves arrive only through SetCrimeOnline. A start is always flagged one week
 * ahead in `_startsNextWeek`.
 */
using AI;
using Network;
using Players;
using Types;
using UnityEngine;
using Utils;
using Random = UnityEngine.Random;

namespace Level
{
    public class CrimeManager
    {
        private const float CrimeWaveChance = 0.03f;
        private const float StopChance = 0.1f;
        private const float MuggedChance = 0.2f;
        private const float BurglaryChance = 0.1f;

        /// <summary>
        /// Grows by 0.03 on each week without a wave, including the week a wave is rolled. It
        /// resets to 0 only when a wave ends. Example: it is 0 on the first roll, so no wave, and
        /// 0.09 on the fourth.
        /// </summary>
        private float _accCrimeChance;
        private LevelManager _levelManager;
        private bool _ongoingCrimeWave;
        /// <summary>
        /// Weeks left in the current wave. In AI games it is used only as a marker: 1 while
        /// running, 0 once the director has signalled the end.
        /// </summary>
        private int _crimeWaveCounter;
        private int _crimeWaveDuration;
        private bool _startsNextWeek;
        public bool HasCrimeWave => _ongoingCrimeWave;
        public int Duration => _crimeWaveDuration;
        public bool StartsNextWeek => _startsNextWeek;

        public LevelManager LevelManager
        {
            set => _levelManager = value;
        }

        public void OnWeekStarted()
        {
            if (_levelManager.Game.IsAiGame)
            {
                // AI trace: the director reports a start, so the flag is set. The next week the
                // wave begins with counter 1. When the director reports an end, the counter
                // becomes 0. The following week the wave is switched off.
                if (_startsNextWeek)
                {
                    _ongoingCrimeWave = true;
                    _startsNextWeek = false;
                    _crimeWaveCounter = 1;
                }
                else if (_ongoingCrimeWave && _crimeWaveCounter == 0)
                {
                    _ongoingCrimeWave = false;
                }
                else if (AiDirector.Instance.CurrentRoundHasCrimeWaveStarted())
                {
                    _startsNextWeek = true;
                }
                else if (AiDirector.Instance.CurrentRoundHasCrimeWaveEnded())
                {
                    _crimeWaveCounter = 0;
                }
            }
            else
            {
                // A flagged wave begins here, and the counter check below runs in the same call.
                if (_startsNextWeek)
                {
                    _ongoingCrimeWave = true;
                    _startsNextWeek = false;
                }
                
                // Duration 2 trace: first week, counter 2→1; second week, 1→0; third week, it
                // ends. The wave therefore runs for exactly the rolled number of weeks.
                if (_ongoingCrimeWave)
                {
                    if (_crimeWaveCounter == 0)
                    {
                        Debug.Log("Crime Ended");
                        _ongoingCrimeWave = false;
                        _accCrimeChance = 0;
                    }
                    else
                    {
                        _crimeWaveCounter--;
                    }
                }
                else
                {
                    if (Game.GameManager.IsOnline && !NetworkManager.Instance.IsHost)
                    {
                        return;
                    }

                    // The roll uses the chance accumulated so far. The increment below only
                    // applies to later weeks.
                    if (_accCrimeChance > Random.Range(0f, 1f))
                    {
                        var counterChance = 0f;
                        _crimeWaveDuration = 0;
                        // Each pass raises the stop threshold by 0.1, so going on gets harder. The
                        // first pass needs a roll above 0, the second above 0.1, and so on.
                        // Durations fall roughly between 1 and 10 weeks.
                        while (Random.Range(0f, 1f) > counterChance)
                        {
                            counterChance += StopChance;
                            _crimeWaveDuration++;
                        }

                        _crimeWaveCounter = _crimeWaveDuration;
                        _startsNextWeek = true;
                        Debug.Log($"Crime Start next week and duration: {_crimeWaveDuration}");
                    }

                    // Not reset when a wave is rolled, so the chance keeps climbing until that
                    // wave ends.
                    _accCrimeChance += CrimeWaveChance;
                }
            }
        }

        public bool CrimeWaveStartsNextWeek()
        {
            return _startsNextWeek;
        }

        public bool CrimeWaveEndedThisWeek()
        {
            // True between the week the counter reaches 0 and the next OnWeekStarted, which clears
            // the wave.
            return _ongoingCrimeWave && _crimeWaveCounter == 0;
        }

        public bool CheckPlayerForMugging(Player player)
        {
            // A player with less than 1 in funds is never mugged. Otherwise the chance is 20% per
            // check during a wave.
            if (!_ongoingCrimeWave || player.Wallet.Funds < 1) return false;
            return Random.Range(0f, 1f) <= MuggedChance;
        }

        public bool CheckPlayerForBurglary(Player player)
        {
            // Homeless players cannot be burgled. Otherwise the chance is 10% per check during a
            // wave.
            if (!_ongoingCrimeWave || player.CurrentApartment.BuildingType == BuildingType.Homeless) return false;
            return Random.Range(0f, 1f) <= BurglaryChance;
        }

        /// <summary>
        /// Sets only the pending flag and the counters. The wave actually starts on the next
        /// OnWeekStarted, and the accumulated chance is left unchanged.
        /// </summary>
        public void SetCrimeOnline(int duration)
        {
            Debug.Log($"Crime Start at Next week and the duration: {duration}");
            _startsNextWeek = true;
            _crimeWaveCounter = duration;
            _crimeWaveDuration = duration;
        }
    }
}
