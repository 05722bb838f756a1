/*
 * Gives a running level keyboard debug controls while _enableCheats is set. Keypad plus and minus
 * step the game speed, and typing one of ten fixed key sequences fires a matching effect on the
 * current player or the level. Each sequence has its own progress counter: every key press
 * advances the counters whose next expected key matches, resets the others to zero, and fires and
 * resets any sequence it completes. The time-travel sequence arms a second step that waits for a
 * digit key to pick a target week. All effects reach the game through the LevelManager found on
 * the object tagged Level at Start.
 */
using System.Collections.Generic;
using Activities.Types;
using Buildings;
using Educations;
using Items;
using Jobs;
using Maps;
using Types;
using UnityEngine;

namespace Debugs
{
    public class CheatManager : MonoBehaviour
    {
        /// <summary>
        /// Master switch: when false, Update does nothing, so neither the speed keys nor the
        /// sequences respond.
        /// </summary>
        [SerializeField] private bool _enableCheats;
        [SerializeField] private bool _overWriteActivites;
        /// <summary>
        /// Job that the IDDQD sequence hands to the current player.
        /// </summary>
        [SerializeField] private Job _job;
        /// <summary>
        /// Applied to Time.timeScale at Start and changed in steps of 5 by the keypad; the Range
        /// attribute only limits the inspector.
        /// </summary>
        [SerializeField] [Range(1, 100)] private int _gameSpeed;
        [SerializeField] private Activity[] _overwriteActivities;
        private Level.LevelManager _levelManager;
        /// <summary>
        /// Ids of players who already used the win sequence; only the keys matter, and every stored
        /// value is 0.
        /// </summary>
        private Dictionary<string, int> _addedWinners;

        /// <summary>
        /// Each array is one sequence, matched key by key from index 0; none contains a digit key,
        /// so the digits used for time travel never advance them.
        /// </summary>
        private readonly KeyCode[] _moneyCheat = {KeyCode.P, KeyCode.F, KeyCode.C, KeyCode.A, KeyCode.S, KeyCode.H};
        private readonly KeyCode[] _happyCheat = {KeyCode.P, KeyCode.F, KeyCode.H, KeyCode.A, KeyCode.P, KeyCode.P, KeyCode.Y};
        private readonly KeyCode[] _timeCheat = {KeyCode.P, KeyCode.F, KeyCode.T, KeyCode.I, KeyCode.M, KeyCode.E};
        private readonly KeyCode[] _timeTravelCheat = {KeyCode.P, KeyCode.F, KeyCode.W, KeyCode.E, KeyCode.E, KeyCode.K};
        private readonly KeyCode[] _iddqdCheat = {KeyCode.I, KeyCode.D, KeyCode.D, KeyCode.Q, KeyCode.D};
        private readonly KeyCode[] _idkfaCheat = {KeyCode.I, KeyCode.D, KeyCode.K, KeyCode.F, KeyCode.A};
        private readonly KeyCode[] _pfokmCheat = {KeyCode.P, KeyCode.F, KeyCode.O, KeyCode.K, KeyCode.M};
        private readonly KeyCode[] _pfikeaCheat = {KeyCode.P, KeyCode.F, KeyCode.I, KeyCode.K, KeyCode.E, KeyCode.A};
        private readonly KeyCode[] _pfwinCheat = {KeyCode.P, KeyCode.F, KeyCode.W, KeyCode.I, KeyCode.N};
        private readonly KeyCode[] _pfendRoundCheat = {KeyCode.P, KeyCode.F, KeyCode.E, KeyCode.N, KeyCode.D};

        /// <summary>
        /// Progress counters, one per sequence, holding how many leading keys of that sequence have
        /// been typed in a row.
        /// </summary>
        private int _moneyIndex;
        private int _happyIndex;
        private int _timeIndex;
        private int _timeTravelIndex;
        private int _iddqdIndex;
        private int _idkfaIndex;
        private int _okmIndex;
        private int _ikeaIndex;
        private int _winIndex;
        private int _endRoundIndex;
        /// <summary>
        /// Set by the time-travel sequence; while true, each frame checks for a digit key that
        /// picks the destination week.
        /// </summary>
        private bool _waitingForTimeTravelDestination;

        // Use this for initialization
        void Start()
        {
            // Requires a GameObject tagged Level that carries a LevelManager, since every cheat
            // effect goes through this reference.
            _levelManager = GameObject.FindGameObjectWithTag("Level").GetComponent<Level.LevelManager>();
            _addedWinners = new Dictionary<string, int>(4);
            // Sets the starting speed; while the AI tester runs, its Update re-applies its own
            // speed every frame and overrides this.
            Time.timeScale = _gameSpeed;
        }

        // Update is called once per frame
        void Update()
        {
            if (_enableCheats)
            {
                // GAME SPEED
                if (Input.GetKeyDown(KeyCode.KeypadPlus))
                {
                    // Clamped between 1 and 100: from 98, a plus press gives 100, and from 3, a
                    // minus press gives 1.
                    _gameSpeed = Mathf.Min(_gameSpeed + 5, 100);
                    Time.timeScale = _gameSpeed;
                }
                else if (Input.GetKeyDown(KeyCode.KeypadMinus))
                {
                    _gameSpeed = Mathf.Max(_gameSpeed - 5, 1);
                    Time.timeScale = _gameSpeed;
                }

                // All ten sequences are checked against the same key press, so one key can advance
                // several sequences that share a prefix at once.
                if (Input.anyKeyDown)
                {
                    CheckCheat(_moneyCheat, CheatType.MoreCash, _moneyIndex);
                    CheckCheat(_happyCheat, CheatType.BeHappy, _happyIndex);
                    CheckCheat(_timeCheat, CheatType.AddTime, _timeIndex);
                    CheckCheat(_timeTravelCheat, CheatType.TimeTravel, _timeTravelIndex);
                    CheckCheat(_iddqdCheat, CheatType.IDDQD, _iddqdIndex);
                    CheckCheat(_idkfaCheat, CheatType.IDKFA, _idkfaIndex);
                    CheckCheat(_pfokmCheat, CheatType.PfOKM, _okmIndex);
                    CheckCheat(_pfikeaCheat, CheatType.PfIKEA, _ikeaIndex);
                    CheckCheat(_pfwinCheat, CheatType.PfWin, _winIndex);
                    CheckCheat(_pfendRoundCheat, CheatType.PfEndRound, _endRoundIndex);
                }

                // This also runs in the frame the time-travel sequence completes, but that
                // sequence's last key is not a digit, so the wait carries on into later frames.
                if (_waitingForTimeTravelDestination)
                {
                    // Digit 1 keeps the current week, and digits 2 to 9 and then 0 add 1 to 9
                    // weeks. Example: at week 4, pressing 3 sets WeekCount to 6, and then
                    // JumpToNextWeekForDebugging runs.
                    var currentWeek = _levelManager.WeekManager.WeekCount;
                    if (Input.GetKeyDown(KeyCode.Alpha1))
                    {
                        _levelManager.WeekManager.WeekCount = currentWeek;
                    }
                    else if (Input.GetKeyDown(KeyCode.Alpha2))
                    {
                        _levelManager.WeekManager.WeekCount = currentWeek + 1;
                    }
                    else if (Input.GetKeyDown(KeyCode.Alpha3))
                    {
                        _levelManager.WeekManager.WeekCount = currentWeek + 2;
                    }
                    else if (Input.GetKeyDown(KeyCode.Alpha4))
                    {
                        _levelManager.WeekManager.WeekCount = currentWeek + 3;
                    }
                    else if (Input.GetKeyDown(KeyCode.Alpha5))
                    {
                        _levelManager.WeekManager.WeekCount = currentWeek + 4;
                    }
                    else if (Input.GetKeyDown(KeyCode.Alpha6))
                    {
                        _levelManager.WeekManager.WeekCount = currentWeek + 5;
                    }
                    else if (Input.GetKeyDown(KeyCode.Alpha7))
                    {
                        _levelManager.WeekManager.WeekCount = currentWeek + 6;
                    }
                    else if (Input.GetKeyDown(KeyCode.Alpha8))
                    {
                        _levelManager.WeekManager.WeekCount = currentWeek + 7;
                    }
                    else if (Input.GetKeyDown(KeyCode.Alpha9))
                    {
                        _levelManager.WeekManager.WeekCount = currentWeek + 8;
                    }
                    else if (Input.GetKeyDown(KeyCode.Alpha0))
                    {
                        _levelManager.WeekManager.WeekCount = currentWeek + 9;
                    }
                    else
                    {
                        // With no digit this frame the flag stays set and the wait continues; any
                        // other key still resets sequence progress through the check above.
                        return;
                    }

                    // Cleared only after a digit has been handled, so one use of time travel picks
                    // exactly one destination.
                    _waitingForTimeTravelDestination = false;
                    _levelManager.PlayerManager.JumpToNextWeekForDebugging();
                }
            }
        }

        /// <summary>
        /// The index arrives by value, so the counter field changes only through ChangeIndex, and
        /// the local copy is used to detect completion. Example for a 5-key sequence at index 4: a
        /// matching key makes the local index 5 and the field 5, the cheat fires, and
        /// ChangeIndex(-5) brings the field back to 0.
        /// </summary>
        private void CheckCheat(KeyCode[] code, CheatType type, int index)
        {
            // Guards a counter at or past the end of the sequence; completion resets it to 0, so
            // it normally stays below the length.
            if (index >= code.Length)
            {
                return;
            }

            if (Input.GetKeyDown(code[index]))
            {
                index++;
                ChangeIndex(1, type);
                if (index == code.Length)
                {
                    EngageCheat(type);
                    ChangeIndex(-index, type);
                }
            }
            else
            {
                // A non-matching key discards all progress for this sequence, and that same key is
                // not tried as the first key of a new attempt.
                ChangeIndex(-index, type);
            }
        }

        /// <summary>
        /// Adds change to the counter field for the cheat type, so passing minus the current index
        /// resets it to zero. Types without a case throw ArgumentOutOfRangeException.
        /// </summary>
        private void ChangeIndex(int change, CheatType type)
        {
            switch (type)
            {
                case CheatType.MoreCash:
                    _moneyIndex += change;
                    break;
                case CheatType.BeHappy:
                    _happyIndex += change;
                    break;
                case CheatType.AddTime:
                    _timeIndex += change;
                    break;
                case CheatType.IDDQD:
                    _iddqdIndex += change;
                    break;
                case CheatType.IDKFA:
                    _idkfaIndex += change;
                    break;
                case CheatType.PfOKM:
                    _okmIndex += change;
                    break;
                case CheatType.PfIKEA:
                    _ikeaIndex += change;
                    break;
                case CheatType.TimeTravel:
                    _timeTravelIndex += change;
                    break;
                case CheatType.PfWin:
                    _winIndex += change;
                    break;
                case CheatType.PfEndRound:
                    _endRoundIndex += change;
                    break;

                default:
                    throw new System.ArgumentOutOfRangeException("type", type, null);
            }
        }

        private void EngageCheat(CheatType type)
        {
            switch (type)
            {
                case CheatType.MoreCash:
                    _levelManager.PlayerManager.AddFunds(10000);
                    break;
                case CheatType.BeHappy:
                    _levelManager.PlayerManager.AddToHappiness(50);
                    break;
                case CheatType.AddTime:
                    _levelManager.MapManager.ClockManager.ResetClocks();
                    _levelManager.PlayerManager.CurrentPlayer.TimePiece.ResetTime();
                    break;
                case CheatType.IDDQD:
                    // Assigns the inspector-set _job directly as the current player's job.
                    _levelManager.PlayerManager.CurrentPlayer.CurrentJob = _job;
                    break;
                case CheatType.IDKFA:
                    // The static field affects every reader of MapManager.AvatarMapSpeed, not only
                    // the current player, and nothing here restores it.
                    MapManager.AvatarMapSpeed = 0.0001f;
                    break;
                case CheatType.PfOKM:
                    // Dresses the current player in the Trunks clothes item, then pays an amount
                    // equal to the wallet's whole current balance.
                    ClothesItem clothes = _levelManager.ItemManager.GetClothesItem(ClothesType.Trunks);
                    _levelManager.PlayerManager.SetClothes(clothes);
                    _levelManager.PlayerManager.PayForItem(_levelManager.PlayerManager.CurrentPlayer.Wallet.Funds);

                    break;
                case CheatType.PfIKEA:
                    // Gives the current player every appliance listed in the housing menu,
                    // skipping types already owned so that none is added twice.
                    foreach (var appliance in _levelManager.BuildingManager.PlayerHousingMenu.ApartmentAppliances)
                    {
                        if (!_levelManager.PlayerManager.CurrentPlayer.Appliances.HasAppliance(appliance.Type))
                        {
                            _levelManager.PlayerManager.CurrentPlayer.Appliances.Add(appliance.Type); 
                        }
                    }

                    break;
                case CheatType.TimeTravel:
                    _waitingForTimeTravelDestination = true;
                    break;

                case CheatType.PfWin:
                    // Allowed once per player id; a repeat use by the same player returns before
                    // any change is made.
                    if (_addedWinners.ContainsKey(_levelManager.PlayerManager.CurrentPlayer.Id))
                    {
                        // Can't win again, silly!
                        return;
                    }

                    // Grants funds and large happiness and health boosts before the ten degrees
                    // below are added.
                    _levelManager.PlayerManager.CurrentPlayer.Wallet.AddFunds(8887);
                    _levelManager.PlayerManager.CurrentPlayer.Happiness.AddScore(50000);
                    _levelManager.PlayerManager.CurrentPlayer.Health.AddScore(50000);

                    // Unlocking job and Rent perks
                    _levelManager.PlayerManager.CurrentPlayer.Educations.Add(CreateForWin(EducationType.CommerceMediocre));
                    _levelManager.PlayerManager.CurrentPlayer.Educations.Add(CreateForWin(EducationType.CommerceProper));

                    // Unlocking hobby perks
                    _levelManager.PlayerManager.CurrentPlayer.Educations.Add(CreateForWin(EducationType.HobbyCards));
                    _levelManager.PlayerManager.CurrentPlayer.Educations.Add(CreateForWin(EducationType.HobbyJogging));

                    // Unlocking health perks
                    _levelManager.PlayerManager.CurrentPlayer.Educations.Add(CreateForWin(EducationType.HealthBooks));
                    _levelManager.PlayerManager.CurrentPlayer.Educations.Add(CreateForWin(EducationType.HealthScripts));

                    // Unlocking food perks
                    _levelManager.PlayerManager.CurrentPlayer.Educations.Add(CreateForWin(EducationType.AppetiteBakery));
                    _levelManager.PlayerManager.CurrentPlayer.Educations.Add(CreateForWin(EducationType.AppetiteCafe));

                    // Unlocking facility perks
                    _levelManager.PlayerManager.CurrentPlayer.Educations.Add(CreateForWin(EducationType.BeautyHair));
                    _levelManager.PlayerManager.CurrentPlayer.Educations.Add(CreateForWin(EducationType.BeautyNails));
                    // Each added education is also marked finished by type, in addition to the
                    // Finished flag that CreateForWin sets.
                    _levelManager.PlayerManager.CurrentPlayer.Educations.SetFinished(EducationType.CommerceMediocre);
                    _levelManager.PlayerManager.CurrentPlayer.Educations.SetFinished(EducationType.CommerceProper);
                    _levelManager.PlayerManager.CurrentPlayer.Educations.SetFinished(EducationType.HobbyCards);
                    _levelManager.PlayerManager.CurrentPlayer.Educations.SetFinished(EducationType.HobbyJogging);
                    _levelManager.PlayerManager.CurrentPlayer.Educations.SetFinished(EducationType.HealthBooks);
                    _levelManager.PlayerManager.CurrentPlayer.Educations.SetFinished(EducationType.HealthScripts);
                    _levelManager.PlayerManager.CurrentPlayer.Educations.SetFinished(EducationType.AppetiteBakery);
                    _levelManager.PlayerManager.CurrentPlayer.Educations.SetFinished(EducationType.AppetiteCafe);
                    _levelManager.PlayerManager.CurrentPlayer.Educations.SetFinished(EducationType.BeautyHair);
                    _levelManager.PlayerManager.CurrentPlayer.Educations.SetFinished(EducationType.BeautyNails);

                    // Recorded only after all rewards have been applied.
                    _addedWinners.Add(_levelManager.PlayerManager.CurrentPlayer.Id, 0);

                    break;
                case CheatType.PfEndRound:
                    _levelManager.PlayerManager.SetNextPlayer();

                    break;

                default:
                    // CheckCheat calls ChangeIndex before EngageCheat, so an unsupported type
                    // would already have thrown there.
                    throw new System.ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Looks up the education for the type in EducationManager and wraps it in a Degree that is
        /// already marked finished, with Progress set to 10.
        /// </summary>
        private Degree CreateForWin(EducationType educationType)
        {
            return new Degree(_levelManager.EducationManager.GetEducationForType(educationType))
            {
                Progress = 10,
                Finished = true
            };
        }
    }
}
