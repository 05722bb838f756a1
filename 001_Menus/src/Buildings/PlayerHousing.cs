/*
 * Shows the player's own apartment screen. On entry it picks the static items and background for
 * the current apartment type, then shows each owned appliance that has a matching scene object,
 * and newly acquired ones appear one by one with a smoke puff. Awake builds lookup tables keyed by
 * appliance type id (the appliance object, its smoke animation and its happiness particles), and
 * OnEnter, ShowItem and Relax all read them. Relaxing, whether clicked locally or replayed through
 * RelaxOnline, runs the same Relax visuals, which emit particles only from appliances recorded in
 * _currentPlayerShownAppliances during the current visit. Three hidden easter eggs count clicks
 * and play on every fifth.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Buildings;
using DarkTonic.MasterAudio;
using DG.Tweening;
using Events;
using I2.Loc;
using Inputs;
using Items;
using Level;
using Network;
using Spine.Unity;
using Types;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Buildings
{
    public class PlayerHousing : Building
    {
        [SerializeField] private Button _relaxButton = default;
        [SerializeField] private GameObject _shittyBackground = default;
        [SerializeField] private GameObject _fancyBackground = default;
        [SerializeField] private List<PlayerApartmentAppliance> _apartmentAppliances = default;
        /// <summary>
        /// Seconds the smoke object stays active after its one-shot "action" animation starts in
        /// ShowItem.
        /// </summary>
        private float _smokeDuration = 0.8333f;
        [SerializeField] private List<GameObject> _shittyStaticItems = default;
        [SerializeField] private List<GameObject> _fancyStaticItems = default;
        [SerializeField] private Text _foodWeekCountLabel = default;
        [SerializeField] private Localize _foodWeekLabel = default;

        /// <summary>
        /// Appliances made visible during the current visit. OnEnter clears it, then it is filled
        /// both at once and by delayed ShowItem coroutines, so Relax only sends particles from
        /// appliances that are on screen.
        /// </summary>
        private List<PlayerApartmentAppliance> _currentPlayerShownAppliances =
                new List<PlayerApartmentAppliance>();

        //Fancy Easter Egg
        [SerializeField] private Image[] _fancyEasterEggImages = default;

        [SerializeField] private SkeletonGraphic _easterEggSkeleton = default;
        [SerializeField] private SkeletonGraphic _easterEggSkeletonJojo = default;
        [SerializeField] private SkeletonGraphic _smoke = default;
        /// <summary>
        /// Counts fancy-apartment easter egg calls and is reset to 0 when the egg images are
        /// hidden.
        /// </summary>
        private int _easterEggClickCount = 0;
        private int _kitchenKnivesClickCount = 0;
        private int _jojoClickCount = 0;

        /// <summary>
        /// One happiness particle system per appliance type id, placed at that appliance; filled in
        /// Awake.
        /// </summary>
        private Dictionary<int, ParticleSystem> _particles = new Dictionary<int, ParticleSystem>();
        private Dictionary<int, PlayerApartmentAppliance> _allAppliancesDictionary;
        private Dictionary<int, SkeletonGraphic> _smokes;

        public Button RelaxButton => _relaxButton;
        public List<PlayerApartmentAppliance> ApartmentAppliances => _apartmentAppliances;
        private void Awake()
        {
            base.Awake();
            _relaxButton.onClick.AddListener(OnRelaxButtonClicked);
            _exitButton.onClick.AddListener(Exit);

            _allAppliancesDictionary =
                    new Dictionary<int, PlayerApartmentAppliance>(_apartmentAppliances.Count);

            _smokes = new Dictionary<int, SkeletonGraphic>(_apartmentAppliances.Count);
            // Every serialized appliance gets its own smoke and particle instance at its position
            // under the same parent. The appliance itself starts hidden until OnEnter decides to
            // show it.
            foreach (PlayerApartmentAppliance appliance in _apartmentAppliances)
            {
                var t = appliance.transform;
                var parent = t.parent;
                var position = t.position;
                SkeletonGraphic smoke = Instantiate(_smoke, position,
                                                    Quaternion.identity,
                                                    parent);
                smoke.gameObject.SetActive(false);
                _smokes[appliance.Type.Id] = smoke;
                ParticleSystem particles = Instantiate(ParticleManager.Instance.Happiness, position,
                                                       Quaternion.identity, parent);
                // Stopped so nothing plays until Relax emits. Auto seeding is turned off and each
                // instance gets its own seed from 0 to 255, because integer Random.Range excludes
                // the upper bound.
                particles.Stop();
                particles.useAutoRandomSeed = false;
                particles.randomSeed = (uint) Random.Range(0, 256);
                _particles[appliance.Type.Id] = particles;
                appliance.gameObject.SetActive(false);
                // Add throws if two serialized appliances share a type id, while the smoke and
                // particle maps above simply keep the last one written.
                _allAppliancesDictionary.Add(appliance.Type.Id, appliance);
            }
        }


        protected override void OnEnter()
        {
            base.OnEnter();
            // Cleared first because Exit hides the appliances but does not empty this list.
            _currentPlayerShownAppliances.Clear();
            // Passing show=false hides the fancy easter egg images on every entry and, inside the
            // image loop, resets their click count.
            ShowEasterEgg(BuildingType.PlayerFancyApartment, false);

            // Only the set matching the current apartment type is activated; Exit deactivates both
            // sets.
            if (_player.CurrentApartment.BuildingType == BuildingType.PlayerShittyApartment)
            {
                foreach (GameObject shittyItem in _shittyStaticItems)
                {
                    shittyItem.SetActive(true);
                }

                _shittyBackground.SetActive(true);
            }
            else
            {
                foreach (GameObject fancyItem in _fancyStaticItems)
                {
                    fancyItem.SetActive(true);
                }

                _fancyBackground.SetActive(true);
            }

            List<ApartmentItem> allAppliances = _player.Appliances.GetAll();
            int showedCount = 0;
            // Owned items with no scene appliance for their id are skipped. The hide rules for the
            // current apartment type are checked before any position change.
            foreach (ApartmentItem item in allAppliances)
            {
                PlayerApartmentAppliance appliance;
                if (!_allAppliancesDictionary.ContainsKey(item.Id))
                {
                    continue;
                }

                appliance = _allAppliancesDictionary[item.Id];
                if (appliance.HideIfShitty &&
                    _player.CurrentApartment.BuildingType == BuildingType.PlayerShittyApartment)
                {
                    continue;
                }

                if (appliance.HideIfFancy &&
                    _player.CurrentApartment.BuildingType == BuildingType.PlayerFancyApartment)
                {
                    continue;
                }

                // When the player also owns this appliance's alternative item, matched by name,
                // the appliance is either skipped or moved to its alternative local position.
                if (appliance.AlternativeItem != null &&
                    allAppliances.Find(target => target.Name == appliance.AlternativeItem.Name))
                {
                    if (appliance.HiddenIfAlternative)
                    {
                        continue;
                    }

                    appliance.GetComponent<RectTransform>().localPosition =
                            appliance.AlternativePosition;
                }

                // Items not yet marked as shown appear through ShowItem with staggered delays: the
                // first new item waits 0 s, the second 0.2 s and the third 0.4 s. showedCount only
                // advances for these items, so already-shown ones do not lengthen the stagger.
                if (!_player.Appliances.HasItemBeenShown(appliance.Type))
                {
                    StartCoroutine(ShowItem(appliance, 0.2f * showedCount));
                    ++showedCount;
                    continue;
                }

                // Previously shown appliances appear at once, with their smoke kept off.
                appliance.gameObject.SetActive(true);
                _currentPlayerShownAppliances.Add(appliance);
                _smokes[appliance.Type.Id].gameObject.SetActive(false);
            }

            // Without a fridge the food labels are left unchanged. A count of 1 selects the
            // singular "k_ui_week" term, and any other count, 0 included, uses "k_ui_weeks".
            if (_player.FoodStorage.HasFridge)
            {
                int count = _player.FoodStorage.GetFoodCount();
                _foodWeekCountLabel.text = count.ToString();
                if (count == 1)
                {
                    _foodWeekLabel.SetTerm("k_ui_week");
                    return;
                }

                _foodWeekLabel.SetTerm("k_ui_weeks");
            }
        }

        /// <summary>
        /// Acts only when the player has no refrigerator: the refrigerator's scene object is shown
        /// while the tutorial is enabled and hidden when it is disabled. The dictionary indexer
        /// throws if no serialized appliance has the refrigerator id.
        /// </summary>
        public override void ToggleTutorial(bool isEnabling)
        {
            if (!_player.Appliances.HasAppliance(ItemManager.RefrigeratorId))
            {
                _allAppliancesDictionary[ItemManager.RefrigeratorId].gameObject.SetActive(
                        isEnabling);
            }
        }
        /// <summary>
        /// Waits the stagger delay, activates the appliance and records it as shown, then after one
        /// fixed-update step plays the smoke once and hides it after _smokeDuration seconds.
        /// </summary>
        private IEnumerator ShowItem(PlayerApartmentAppliance appliance, float delay)
        {
            SkeletonGraphic smoke = _smokes[appliance.Type.Id];
            yield return new WaitForSeconds(delay);
            appliance.gameObject.SetActive(true);
            _currentPlayerShownAppliances.Add(appliance);
            yield return new WaitForFixedUpdate();
            smoke.gameObject.SetActive(true);
            smoke.AnimationState.SetAnimation(0, "action", false);
            yield return new WaitForSeconds(_smokeDuration);
            smoke.gameObject.SetActive(false);
        }
        /// <summary>
        /// Deactivates both static sets, both backgrounds and all appliances, whichever apartment
        /// was shown, so the next OnEnter starts from an empty room.
        /// </summary>
        public override void Exit()
        {
            base.Exit();

            foreach (GameObject shittyItem in _shittyStaticItems)
            {
                shittyItem.SetActive(false);
            }

            foreach (GameObject fancyItem in _fancyStaticItems)
            {
                fancyItem.SetActive(false);
            }

            foreach (PlayerApartmentAppliance appliance in _apartmentAppliances)
            {
                appliance.gameObject.SetActive(false);
            }

            _fancyBackground.SetActive(false);
            _shittyBackground.SetActive(false);
        }

        /// <summary>
        /// The counter only moves for the fancy apartment type, and it is incremented before show
        /// is tested. With show=true the images fade from alpha 0 to 1 over one second exactly on
        /// the call that reaches 5; later calls push the count past 5 and do nothing until a
        /// show=false call hides the images and resets the count to 0.
        /// </summary>
        public void ShowEasterEgg(BuildingType buildingType, bool show)
        {
            if (buildingType == BuildingType.PlayerFancyApartment &&
                (++_easterEggClickCount == 5 || !show))
            {
                foreach (Image image in _fancyEasterEggImages)
                {
                    if (show)
                    {
                        image.gameObject.SetActive(true);
                        image.color = new Color(1, 1, 1, 0);
                        image.DOColor(new Color(1, 1, 1, 1), 1);
                    }
                    else
                    {
                        image.gameObject.SetActive(false);
                        _easterEggClickCount = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Complete handler shared by both skeleton easter eggs. When either animation finishes,
        /// every egg skeleton that is still enabled is disabled and unsubscribed, so the handler is
        /// removed before the next trigger adds it again.
        /// </summary>
        private void DisableEasterEggs(Spine.TrackEntry trackEntry)
        {
            if (_easterEggSkeletonJojo.enabled)
            {
                _easterEggSkeletonJojo.enabled = false;
                _easterEggSkeletonJojo.AnimationState.Complete -= DisableEasterEggs;
            }

            if (_easterEggSkeleton.enabled)
            {
                _easterEggSkeleton.enabled = false;
                _easterEggSkeleton.AnimationState.Complete -= DisableEasterEggs;
            }
        }

        /// <summary>
        /// Clicks that arrive while the knives animation is still playing are ignored and not
        /// counted. Otherwise every fifth counted click (5, 10, 15…) enables and unfreezes the
        /// skeleton and subscribes DisableEasterEggs to turn it off when it completes.
        /// </summary>
        public void OnKitchenKnivesClick()
        {
            if (_easterEggSkeleton.enabled &&
                !_easterEggSkeleton.AnimationState.GetCurrent(0).IsComplete)
            {
                return;
            }

            if (++_kitchenKnivesClickCount % 5 == 0)
            {
                _easterEggSkeleton.enabled = true;
                _easterEggSkeleton.freeze = false;
                _easterEggSkeleton.AnimationState.Complete += DisableEasterEggs;
            }
        }

        /// <summary>
        /// Same rule as the knives egg, applied to the goldfish skeleton, and it also plays the
        /// "dramatic" sound on each trigger.
        /// </summary>
        public void OnGoldfishClick()
        {
            if (_easterEggSkeletonJojo.enabled &&
                !_easterEggSkeletonJojo.AnimationState.GetCurrent(0).IsComplete)
            {
                return;
            }

            if (++_jojoClickCount % 5 == 0)
            {
                _easterEggSkeletonJojo.enabled = true;
                _easterEggSkeletonJojo.freeze = false;
                _easterEggSkeletonJojo.AnimationState.Complete += DisableEasterEggs;
                MasterAudio.PlaySound("dramatic");
            }
        }

        /// <summary>
        /// Emits a single particle once the delay has passed.
        /// </summary>
        private IEnumerator EmitLate(ParticleSystem particles, float delay)
        {
            yield return new WaitForSeconds(delay);
            particles.Emit(1);
        }

        /// <summary>
        /// The event manager decides the outcome, and Relax only plays the matching feedback.
        /// </summary>
        private void OnRelaxButtonClicked()
        {
            GameEvent gameEvent = EventManager.Instance.PlayerRelaxing();
            Relax(gameEvent.Successful, gameEvent.Type);
        }

        private void Relax(bool successful, GameEventType eventType)
        {
            // The button dips to local y 24 over 0.1 s, then returns to y 45 over another 0.1 s.
            Tweener moveBackAnimation =
                    _relaxButton.transform.DOLocalMoveY(24, 0.1f).SetEase(Ease.Linear);
            moveBackAnimation.OnComplete(() =>
            {
                _relaxButton.transform.DOLocalMoveY(45, 0.1f);
            });

            if (successful)
            {
                ParticleManager.Instance.EmitParticles(ParticleType.Hearts, 3,
                                                       _relaxButton.transform.position);
                // Each shown appliance's particles fire 1 ms apart by list index: index 0 fires at
                // once and index 2 after 0.002 s.
                for (var index = 0; index < _currentPlayerShownAppliances.Count; index++)
                {
                    StartCoroutine(EmitLate(_particles[_currentPlayerShownAppliances[index].Type.Id],
                                            index * 0.001f));
                }

                // Integer Random.Range(1, 6) yields 1 to 5, so the term is one of
                // k_message_player_relax1 through k_message_player_relax5.
                EventManager.Instance.ShowTalkBubbleForPlayer(
                        "k_message_player_relax" + Random.Range(1, 6));
                return;
            }

            // On failure the player shows a sad emotion and the message tied to the event type.
            EventManager.Instance.ShowEmotionForPlayer(EmotionType.Sad);
            EventManager.Instance.ShowTalkBubbleForPlayer(MessageManager.Instance.GetMessage(
                                                                  eventType));
        }

        /// <summary>
        /// Replays a remote relax: the time cost is applied through the event manager, the same
        /// visuals run with the received outcome, and the realtime session is told the action is
        /// finished.
        /// </summary>
        public void RelaxOnline(bool successful, int timeCost, GameEventType eventType)
        {
            EventManager.Instance.PlayerRelaxing(timeCost);
            Relax(successful, eventType);

            NetworkManager.Instance.Realtime.FinishedAction();
        }
    }
}
