/*
 * Runs the university screen. Each configured skill button either studies toward a degree the
 * player is already enrolled in or opens an enrollment bubble offering that education and its
 * cost. The bubble keeps the chosen skill in _heldSkill until the yes button enrolls it, or until
 * the no button, an exit or a new visit drops it. OnEnter and Educate keep badges, path colors and
 * button states in line with the player's progress and choose which control gets input focus. Each
 * *Online method replays a remote player's action through the same private paths and then tells
 * the realtime session the action is finished.
 */
using System.Collections.Generic;
using Educations;
using Events;
using I2.Loc;
using Inputs;
using Level;
using Network;
using Types;
using UnityEngine;
using UnityEngine.UI;

namespace Buildings
{
    public class Uni : WorkBuilding
    {
        [SerializeField] private Color _pathEnabledColor = default;
        [SerializeField] private Color _pathDisabledColor = default;
        [SerializeField] protected GameObject _enrollBubble = default;
        [SerializeField] protected Localize _enrollBubbleText = default;
        [SerializeField] private Button _enrollYesButton = default;
        [SerializeField] private Button _enrollNoButton = default;

        [SerializeField] private Sprite _enrolledSprite = default;
        [SerializeField] private Sprite _graduatedSprite = default;

        /// <summary>
        /// Skill buttons in list order, which decides which skill gets focus first in OnEnter and
        /// Educate.
        /// </summary>
        [SerializeField] private List<BuildingButton.EducationSkill> _skills = default;
        [SerializeField] private LocalizationParamsManager _localizationParams = default;

        private EducationManager _manager;

        /// <summary>
        /// Skill waiting for a yes/no answer in the enrollment bubble; null when no bubble is open.
        /// </summary>
        private BuildingButton.EducationSkill _heldSkill;
        /// <summary>
        /// Button that gets focus back once the enrollment bubble closes.
        /// </summary>
        private GameObject _lastSelectedButton;
        
        private void Awake()
        {
            base.Awake();
            _manager = GameObject.FindGameObjectWithTag("Level").GetComponent<EducationManager>();
        }

        private void Start()
        {
            base.Start();
            // A fresh local variable on each iteration makes every listener capture its own skill
            // instead of a shared loop variable.
            for (int index = 0; index < _skills.Count; index++)
            {
                BuildingButton.EducationSkill skill = _skills[index];
                skill.Button.onClick.AddListener(() =>
                {
                    OnEducationClicked(skill);
                });
            }

            _enrollYesButton.onClick.AddListener(EnrollClicked);
            _enrollNoButton.onClick.AddListener(CancelEnrollment);
            _exitButton.onClick.AddListener(ExitSignClicked);
            // The yes/no buttons stay hidden until ShowEnrollmentMenu opens the bubble.
            _enrollYesButton.gameObject.SetActive(false);
            _enrollNoButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Matches by casting the skill's education type to int, and returns null when no
        /// configured skill has that id.
        /// </summary>
        public BuildingButton.EducationSkill GetEducationSkill(int id)
        {
            foreach (BuildingButton.EducationSkill skill in _skills)
            {
                if ((int) skill.Type == id)
                {
                    return skill;
                }
            }

            return null;
        }


        /// <summary>
        /// Hiding the enrollment menu first makes the bubble inactive, so the Exit that follows
        /// always leaves the building instead of only cancelling.
        /// </summary>
        private void ExitSignClicked()
        {
            HideEnrollmentMenu();
            Exit();
        }

        /// <summary>
        /// While the enrollment bubble is open, Exit only cancels enrollment and stays in the
        /// building; a second Exit then leaves.
        /// </summary>
        public override void Exit()
        {
            if (_enrollBubble.activeInHierarchy)
            {
                CancelEnrollment();
            }
            else
            {
                base.Exit();
                _talkBubble.SetActive(false);
            }
        }

        /// <summary>
        /// Returns the yes button when isYes is true, otherwise the no button.
        /// </summary>
        public Button AiGetConfirmButton(bool isYes)
        {
            if (isYes)
            {
                return _enrollYesButton;
            }

            return _enrollNoButton;
        }

        /// <summary>
        /// Enrolled but unfinished skills are studied at once, and finished degrees do nothing.
        /// Skills without enrollment open the bubble at the education's own cost and remember this
        /// button for refocusing.
        /// </summary>
        private void OnEducationClicked(BuildingButton.EducationSkill skill)
        {
            _talkBubble.SetActive(false);
            if (_player.Educations.HasDegree(skill.Type))
            {
                if (!_player.Educations.HasFinished(skill.Type))
                {
                    GameEvent gameEvent =
                            EventManager.Instance.PlayerStudying(_manager.GetEducationForType(skill.Type));
                    Educate(skill, gameEvent.Successful, gameEvent.Type);
                }
            }
            else
            {
                _lastSelectedButton = skill.gameObject;
                Education education = _manager.GetEducationForType(skill.Type);
                EventManager.Instance.ActionReceiver.PlayerOpenedEnrollmentWindow(education,
                        education.Cost);
                ShowEnrollmentMenu(skill, education, education.Cost);
            }
        }

        private void Educate(BuildingButton.EducationSkill skill, bool successful,
                             GameEventType eventType)
        {
            if (successful)
            {
                TriggerActionAnimation();
                ParticleManager.Instance.EmitParticles(ParticleType.Coins, 5,
                                                       skill.transform.position);
                ShowTalkBubble(
                        MessageManager.Instance.GetRandomMessageForBuilding(Type,
                                                                            "learn"),
                        true);
                // On graduation the skill is marked finished. Every other skill that lists it as
                // Prerequisite or PrerequisiteAlt and is not yet finished is unlocked; the first
                // one unlocked in list order gets focus, and if none was unlocked, focus moves to
                // the exit button.
                if (_player.Educations.HasFinished(skill.Type))
                {
                    skill.ShowBadge(_graduatedSprite);
                    skill.ColorPath(_pathEnabledColor);
                    skill.SetState(true, false);
                    ParticleManager.Instance.EmitParticles(ParticleType.Stars, 30,
                                                           skill.transform.position);
                    // All running instances of the sound are stopped before it plays, so only one
                    // instance of it plays.
                    DarkTonic.MasterAudio.MasterAudio.StopAllOfSound("uni-success");
                    DarkTonic.MasterAudio.MasterAudio.PlaySound("uni-success");
                    var count = 0;
                    foreach (BuildingButton.EducationSkill nextSkill in _skills)
                    {
                        if (nextSkill.Prerequisite == skill.Type ||
                            nextSkill.PrerequisiteAlt == skill.Type)
                        {
                            if (!_player.Educations.HasFinished(nextSkill.Type))
                            {
                                nextSkill.SetState(false, true);
                                if (count == 0)
                                {
                                    InputOverlord.Instance.SetSelectedGameObject(
                                            nextSkill.gameObject);
                                }

                                count++;
                            }
                        }
                    }

                    if (count == 0)
                    {
                        InputOverlord.Instance.SetSelectedGameObject(
                                _exitButton.gameObject);
                    }
                }
                else
                {
                    // When the skill is not yet finished, the badge shows the updated progress.
                    skill.SetBadgeProgress(_player.Educations.GetProgress(skill.Type));
                }
            }
            else
            {
                // Failure shows the event's message and closes any open enrollment bubble.
                TriggerTalkAnimation();
                ShowTalkBubble(MessageManager.Instance.GetMessage(eventType), true);
                _enrollBubble.SetActive(false);
            }
        }

        /// <summary>
        /// State changes only on success, using the received type and time cost, while the matching
        /// skill's click effect and Educate feedback run either way. If no skill matches, only the
        /// state change and the finished signal happen.
        /// </summary>
        public void EducateOnline(EducationType type, int timeCost,
                                  bool successful, GameEventType eventType)
        {
            if (successful)
            {
                Education education = _manager.GetEducationForType(type);
                EventManager.Instance.PlayerStudying(education, timeCost);
            }

            foreach (BuildingButton.EducationSkill skill in _skills)
            {
                if (skill.Type != type)
                {
                    continue;
                }

                skill.ButtonEffects.TriggerClickEffect();
                Educate(skill, successful, eventType);
                break;
            }

            NetworkManager.Instance.Realtime.FinishedAction();
        }

        /// <summary>
        /// The bubble text fills CASH with a dollar-formatted cost (a cost of 300 gives "$300") and
        /// EDUCATION with the translated education name, and the yes button gets focus.
        /// </summary>
        private void ShowEnrollmentMenu(BuildingButton.EducationSkill skill,
                                        Education education, int cost)
        {
            _enrollYesButton.gameObject.SetActive(true);
            _enrollNoButton.gameObject.SetActive(true);
            _heldSkill = skill;
            _enrollBubble.SetActive(true);
            _enrollBubbleText.Term = "k_message_do_you_want_to_enroll";
            _localizationParams.SetParameterValue("CASH", "$" + cost);
            var translation = LocalizationManager.GetTranslation(education.Name);
            _localizationParams.SetParameterValue("EDUCATION", translation);
            InputOverlord.Instance.SetSelectedGameObject(_enrollYesButton.gameObject);
        }

        /// <summary>
        /// Uses the cost received from the network instead of the education's own Cost.
        /// </summary>
        public void ShowEnrollmentMenuOnline(EducationType type, int cost)
        {
            _talkBubble.SetActive(false);
            Education education = _manager.GetEducationForType(type);
            foreach (BuildingButton.EducationSkill skill in _skills)
            {
                if (skill.Type == type)
                {
                    skill.ButtonEffects.TriggerClickEffect();
                    ShowEnrollmentMenu(skill, education, cost);
                    break;
                }
            }

            NetworkManager.Instance.Realtime.FinishedAction();
        }

        /// <summary>
        /// Reports a cancelled application to the action receiver with no education and zero
        /// amounts, then closes the bubble.
        /// </summary>
        private void CancelEnrollment()
        {
            EventManager.Instance.ActionReceiver.PlayerApplyingForEducation(null, 0, 0, true);
            HideEnrollmentMenu();
        }

        /// <summary>
        /// Clears the held skill and returns focus to the skill button clicked last.
        /// </summary>
        public void HideEnrollmentMenu()
        {
            _heldSkill = null;
            _enrollBubble.SetActive(false);
            InputOverlord.Instance.SetSelectedGameObject(_lastSelectedButton);
        }

        /// <summary>
        /// Reads the skill held since ShowEnrollmentMenu and clears it after Enroll, whatever the
        /// outcome.
        /// </summary>
        private void EnrollClicked()
        {
            GameEvent gameEvent = EventManager.Instance.PlayerApplyingForEducation(
                    _manager.GetEducationForType(_heldSkill.Type));
            Enroll(_heldSkill, gameEvent.Successful, gameEvent.Type);
            _heldSkill = null;
        }

        private void Enroll(BuildingButton.EducationSkill skill, bool successful,
                            GameEventType eventType)
        {
            // A successful enrollment shows the enrolled badge at 0 progress and closes the
            // bubble. A failure hides the yes/no buttons and the bubble, shows the event's message
            // and gives focus back to the last skill button.
            if (successful)
            {
                TriggerActionAnimation();
                skill.ShowBadge(_enrolledSprite, 0);
                HideEnrollmentMenu();
            }
            else
            {
                _enrollYesButton.gameObject.SetActive(false);
                _enrollNoButton.gameObject.SetActive(false);
                TriggerTalkAnimation();
                ShowTalkBubble(MessageManager.Instance.GetMessage(eventType), true);
                _enrollBubble.SetActive(false);
                InputOverlord.Instance.SetSelectedGameObject(_lastSelectedButton);
            }
        }

        /// <summary>
        /// Replays a remote enrollment: the cost and time cost are applied only on success, and the
        /// skill matching education.Type then runs Enroll.
        /// </summary>
        public void EnrollOnline(Education education, int cost, int timeCost,
                                 bool successful, GameEventType eventType)
        {
            if (successful)
            {
                EventManager.Instance.PlayerApplyingForEducation(education, cost, timeCost);
            }

            foreach (BuildingButton.EducationSkill skill in _skills)
            {
                if (skill.Type == education.Type)
                {
                    Enroll(skill, successful, eventType);
                    break;
                }
            }

            NetworkManager.Instance.Realtime.FinishedAction();
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            // A bubble left open from an earlier visit is closed and its held skill dropped.
            if (_enrollBubble.activeInHierarchy)
            {
                _enrollBubble.SetActive(false);
                _heldSkill = null;
            }

            // Focus starts on the exit button and moves to the first skill in list order that is
            // not finished, whether the player is enrolled in it or not; finished skills never
            // take it.
            int unfinishedCount = 0;
            var defaultButton = _exitButton.gameObject;
            foreach (BuildingButton.EducationSkill skill in _skills)
            {
                if (_player.Educations.HasDegree(skill.Type))
                {
                    if (_player.Educations.HasFinished(skill.Type))
                    {
                        skill.ShowBadge(_graduatedSprite);
                        skill.ColorPath(_pathEnabledColor);
                        skill.SetState(true, false);
                    }
                    else
                    {
                        skill.ShowBadge(_enrolledSprite,
                                        _player.Educations.GetProgress(skill.Type));
                        skill.ColorPath(_pathDisabledColor);
                        skill.SetState(false, true);
                        defaultButton = unfinishedCount == 0 ? skill.gameObject : defaultButton;
                        unfinishedCount++;
                    }
                }
                else
                {
                    skill.HideBadge();
                    skill.ColorPath(_pathDisabledColor);

                    // A skill without enrollment is enabled when its Prerequisite is finished, or
                    // when it has a PrerequisiteAlt other than None and that one is finished.
                    bool alt = (skill.PrerequisiteAlt != EducationType.None) &&
                               _player.Educations.HasFinished(skill.PrerequisiteAlt);
                    bool prerequisiteMet = _player.Educations.HasFinished(skill.Prerequisite) || alt;

                    skill.SetState(false, prerequisiteMet);
                    defaultButton = unfinishedCount == 0 ? skill.gameObject : defaultButton;
                    unfinishedCount++;
                }
            }

            InputOverlord.Instance.SetSelectedGameObject(defaultButton);
        }
    }
}
