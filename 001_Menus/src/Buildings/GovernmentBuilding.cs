/*
 * Builds a tabbed job-application screen with one page per building type in _buildings. Start
 * clones a page template for each building and fills it with job buttons sorted by salary,
 * recording which tab holds each job and which button belongs to each job id. On entry, and on
 * each tab change, every button on the current tab gets a state from the player's education,
 * experience and unavailable jobs. Selecting a job fills the info panel. Local clicks, replayed
 * network applications and AI applications all end in JobAction, so every path gives the same
 * stamp, sound and talk-bubble feedback.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using Events;
using I2.Loc;
using Inputs;
using Jobs;
using Level;
using Menus;
using Network;
using Sirenix.OdinInspector;
using Tutorial;
using Types;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Random = UnityEngine.Random;

namespace Buildings
{
    public class GovernmentBuilding : WorkBuildingTabs
    {
        [TitleAttribute("Government Building ")]
        [SerializeField] private GameObject _contentDummy;
        /// <summary>
        /// Button template cloned into every page, then destroyed at the end of Start.
        /// </summary>
        [SerializeField] private BuildingButton.JobApplicationButton _jobButtonDummy;
        [SerializeField] private GameObject _jobInfoContent;

        [SerializeField] private Localize _buildingNameLabel;
        [SerializeField] private Localize _jobNameLabel;

        [SerializeField] private Image _educationMarker;
        [SerializeField] private Image _educationImage;

        [SerializeField] private Image _workXpMarker;
        [SerializeField] private RectTransform _workXpBar;
        [SerializeField] private Text _workXpLabel;

        [SerializeField] private Sprite _noMarker;
        [SerializeField] private Sprite _yesMarker;
        [SerializeField] private Image _availableMarker;
        [SerializeField] private Image _stampImage;

        /// <summary>
        /// Indexed by the education enum value minus one, so entry k-1 is the picture for the
        /// education whose value is k; jobs needing no education never read it.
        /// </summary>
        [SerializeField] private Sprite[] _educationSprites;

        /// <summary>
        /// Tab order: the tab index is the position in this list, and _currentTab indexes into it.
        /// </summary>
        [SerializeField] private List<BuildingType> _buildings;
        private JobManager _jobManager;
        /// <summary>
        /// Job id to its button, filled in Start; until then GetJobButtonById and AiApplyForJob
        /// find nothing.
        /// </summary>
        private Dictionary<int, BuildingButton.JobApplicationButton> _buttons;

        private void Start()
        {
            // Resolves the job manager through the object tagged "Level"; without that object or
            // its LevelManager, this line throws and no tab is built.
            _jobManager = GameObject.FindGameObjectWithTag("Level").GetComponent<LevelManager>().JobManager;
            var tabParent = _contentDummy.transform.parent;

            // Detached before any page is cloned, so that if it sits under the page template, the
            // copies made below carry no stray button.
            _jobButtonDummy.transform.SetParent(null, false);

            int jobCount = _jobManager.GetJobs().Count;
            // _itemPos maps each job id to its tab index; the total job count only presizes it.
            _itemPos = new Dictionary<int, int>(jobCount);
            _buttons = new Dictionary<int, BuildingButton.JobApplicationButton>(jobCount);

            for (int i = 0; i < _buildings.Count; i++)
            {
                var content = Instantiate(_contentDummy, tabParent);
                _contents.Add(content);
                content.GetComponent<TabContent>().Index = i;
                // Only the first page starts visible.
                if (i == 0)
                {
                    content.SetActive(true);
                }

                var jobs = _jobManager.GetJobs(_buildings[i]);
                // Ascending salary, so each tab's first button (j == 0) is its lowest-paid job.
                jobs.Sort((a, b) => a.Salary.CompareTo(b.Salary));

                for (int j = 0; j < jobs.Count; j++)
                {
                    var job = jobs[j];
                    // Dictionary.Add throws if a job id appears under two buildings; the same
                    // applies to _buttons below.
                    _itemPos.Add(job.Id, i);

                    var button = Instantiate(_jobButtonDummy, content.transform);
                    // Initial state passed to the button: 1 for the first job on each tab, 0 for
                    // the rest, until UpdateJobsState sets real values.
                    button.SetJob(job, _jobManager.GetSpriteForJob(job), j == 0 ? 1 : 0);

                    // button and job are declared inside the loop, so each listener captures its
                    // own pair rather than the last one.
                    button.Button.onClick.AddListener(() => ClickJobButton(button.transform, job));
                    _buttons.Add(job.Id, button);
                    if (j == 0)
                    {
                        // The first button of each tab is recorded, and the very first of tab 0
                        // becomes the default selection.
                        _firstButtons.Add(button.gameObject);
                        if (i == 0)
                        {
                            _firstSelectedObject = button.gameObject;
                        }
                    }
                }
            }

            Destroy(_contentDummy.gameObject);
            Destroy(_jobButtonDummy.gameObject);

            // Runs only after _contents, _firstButtons and _firstSelectedObject have been filled
            // above.
            base.Start();
        }

        protected override void OnEnter()
        {
            _stampImage.gameObject.SetActive(false);
            // All pages are switched on before base.OnEnter runs.
            foreach (var content in _contents)
            {
                content.SetActive(true);
            }

            base.OnEnter();

            // Opens the tab for the building of the player's current job; if no building matches,
            // the tab stays where base.OnEnter left it.
            for (int i = 0; i < _buildings.Count; i++)
            {
                if (_player.CurrentJob.Location == _buildings[i])
                {
                    OnTabClicked(i);
                    break;
                }
            }

            UpdateJobsState();

            // During the tutorial, the first button is given its select visuals directly, with no
            // event data.
            if (TutorialManager.IsShowingTutorial)
            {
                _firstSelectedObject.GetComponent<BuildingButton.JobApplicationButton>().OnSelect(null);
            }
        }

        /// <summary>
        /// Sets each button on the current tab to 2 for the job the player holds, 1 if qualified, 0
        /// otherwise. Qualified means all three checks pass: the education is finished, the
        /// experience level is reached, and the job id is not in UnavailableJobIds. For example, a
        /// player with the education but too little experience gets 0.
        /// </summary>
        private void UpdateJobsState()
        {
            var jobs = _jobManager.GetJobs(_buildings[_currentTab]);
            foreach (var job in jobs)
            {
                if (_player.CurrentJob.Id == job.Id)
                {
                    // Uses the two-argument SetJob, with no sprite, unlike Start.
                    _buttons[job.Id].SetJob(job, 2);
                }
                else
                {
                    bool expCheck = _player.JobExperience.HasExperience(job.JobRequirementField.Level);
                    bool isQualified = _player.Educations.HasFinished(job.RequiredEducation) &&
                                 expCheck && !_player.UnavailableJobIds.Contains(job.Id);
                    _buttons[job.Id].SetJob(job, isQualified ? 1 : 0);
                }
            }
        }

        public override void OnTabClicked(int index)
        {
            base.OnTabClicked(index);
            // The info panel is hidden on every tab change until a job is selected again.
            _jobInfoContent.SetActive(false);
            _buildingNameLabel.Term = BuildingManager.GetBuilding(_buildings[_currentTab]).NameKey;
            UpdateJobsState();
            _stampImage.gameObject.SetActive(false);

            // Without a mouse, the panel is filled at once with the job of whatever button
            // _firstSelectedObject holds.
            if (!InputOverlord.MouseEnabled)
            {
                var job = _firstSelectedObject.GetComponent<BuildingButton.JobApplicationButton>().Job;
                OnJobSelected(job);
            }
        }

        public void OnJobSelected(Job job)
        {
            // Only the local player's selection is reported to the event system.
            if (_player.IsMe)
            {
                EventManager.Instance.ActionReceiver.PlayerSelectingJob(job.Id);
            }

            if (!_jobInfoContent.activeInHierarchy)
            {
                _jobInfoContent.SetActive(true);
            }

            // The stamp is shown only when the selected job is the one the player already holds.
            _stampImage.gameObject.SetActive(_player.CurrentJob.Id == job.Id);

            _buildingNameLabel.Term = BuildingManager.GetBuilding(job.Location).NameKey;
            _jobNameLabel.Term = job.Name;

            _educationMarker.gameObject.SetActive(true);
            _educationMarker.sprite = _player.Educations.HasFinished(job.RequiredEducation) ? _yesMarker : _noMarker;
            _availableMarker.sprite = _player.UnavailableJobIds.Contains(job.Id) ? _noMarker : _yesMarker;

            // Jobs with no education requirement hide the whole education row, through the image's
            // parent.
            if (job.RequiredEducation == EducationType.None)
            {
                _educationImage.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                _educationImage.sprite = _educationSprites[(int) job.RequiredEducation - 1];
                _educationImage.transform.parent.gameObject.SetActive(true);
            }

            bool expCheck = _player.JobExperience.HasExperience(job.JobRequirementField.Level);
            int playerJobXp = _player.JobExperience.Xp;
            int requiredXp = 0;

            // Custodian jobs show a full bar and leave requiredXp at 0, so the label reads e.g.
            // "120 / 0".
            if (job.JobRequirementField.Type == JobType.Custodian)
            {
                _workXpBar.localScale = Vector2.one;
            }
            else
            {
                requiredXp = Experiences.JobExperience.XpForLevel(job.JobRequirementField.Level);
                // The bar fill is the ratio capped at 1: 150 of 300 XP gives 0.5, and 450 of 300
                // gives 1.
                float scaleX = Mathf.Min(playerJobXp / (float) requiredXp, 1);
                _workXpBar.localScale = new Vector2(scaleX, 1);
            }

            _workXpLabel.text = $"{playerJobXp} / {requiredXp}";
            _workXpMarker.sprite = expCheck ? _yesMarker : _noMarker;
        }

        private void ClickJobButton(Transform button, Job job)
        {
            // Taken before applying, so it compares against the job held before this click.
            bool isAnotherBuilding = job.Location != _player.CurrentJob.Location;
            var result = EventManager.Instance.PlayerApplyingForJob(job);
            JobAction(result.Type, result.Successful, job, button);

            if (!result.Successful) return;

            // Reset the skipped work count only if the job is in another building
            if (isAnotherBuilding)
            {
                _player.SkippedWorkCount = 0;
            }
        }

        /// <summary>
        /// Shared feedback for local and online applications. button only places the particle
        /// burst.
        /// </summary>
        private void JobAction(GameEventType type, bool successful, Job job, Transform button)
        {
            if (successful)
            {
                ParticleManager.Instance.EmitParticles(ParticleType.Stamp, 30, button.position);

                TriggerActionAnimation();

                // Stopping first keeps a repeat success from layering the same sound twice.
                MasterAudio.StopAllOfSound("job-success");
                MasterAudio.PlaySound("job-success");

                _stampImage.gameObject.SetActive(true);
                // The stamp starts transparent dark red, enlarged to 1.5, and tilted by a random
                // angle in [-90, 90]. Over 0.1 s it tweens to opaque, normal size and upright.
                _stampImage.color = new Color(0.7f, 0f, 0f, 0f);
                _stampImage.DOColor(new Color(0.7f, 0f, 0f, 1), 0.1f);
                _stampImage.rectTransform.localScale = new Vector2(1.5f, 1.5f);
                _stampImage.rectTransform.DOScale(new Vector2(1f, 1f), 0.1f);
                _stampImage.rectTransform.rotation = Quaternion.Euler(0, 0, Random.Range(-90f, 90f));
                _stampImage.rectTransform.DORotate(new Vector3(0f, 0f, 0f), 0.1f);

                // The applied-for button is set to 2, then the whole current tab is re-evaluated
                // against the new job.
                _buttons[job.Id].SetJob(job, 2);
                UpdateJobsState();

                ShowTalkBubble(MessageManager.Instance.GetRandomMessageForBuilding(Type, "get_job"));
            }
            else
            {
                TriggerTalkAnimation();

                if (type == GameEventType.NotEnoughEducation)
                {
                    ShowTalkBubble(MessageManager.Instance.GetRandomMessageForBuilding(Type, "edu_req_not_met"));
                }
                else if (type == GameEventType.AlreadyHaveTheJob)
                {
                    ShowTalkBubble(MessageManager.Instance.GetRandomMessageForBuilding(Type, "have_job"));
                }
                else if (type != GameEventType.None)
                {
                    ShowTalkBubble(MessageManager.Instance.GetMessage(type));
                }
            }
        }

        /// <summary>
        /// Replays an application decided over the network, applying the received time cost only on
        /// success. FinishedAction is reported whether the application succeeded or not.
        /// _buttons[job.Id] throws for an id that Start never registered.
        /// </summary>
        public void AppliedForJobOnline(Job job, int timeCost, bool successful, GameEventType type)
        {
            if (successful)
            {
                EventManager.Instance.PlayerApplyingForJob(job, timeCost);
            }

            JobAction(type, successful, job, _buttons[job.Id].transform);
            NetworkManager.Instance.Realtime.FinishedAction();
        }

        public BuildingButton.JobApplicationButton GetJobButtonById(int id)
        {
            if (_buttons.ContainsKey(id))
            {
                return _buttons[id];
            }

            // Returns null for an id with no button.
            return null;
        }

        public void AiApplyForJob(int id)
        {
            if (_buttons.ContainsKey(id))
            {
                // Fires the real button listener, so an AI application takes the same
                // ClickJobButton path as a player click; unknown ids are ignored.
                _buttons[id].Button.onClick.Invoke();
            }
        }
    }
}
