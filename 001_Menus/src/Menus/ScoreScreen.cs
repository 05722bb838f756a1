/*
 * Runs the end-of-game score screen. Awake reads the victory condition to size the score bars and
 * parks the header, score-type icons and player rows off-screen, storing their layout positions.
 * Show then clamps each player's health, wealth and happiness to the condition's targets, gets an
 * education score, picks a winner and wires the continue button. After that, StartAnimations
 * slides everything back in and drains each score type into the bars in turn. The per-type score
 * arrays are filled by Show and emptied by AnimateSliders, so Show must run before each animation
 * pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using Game;
using static Game.Difficulty;
using Players;
using Sirenix.OdinInspector;
using Types;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Menus
{
	public class ScoreScreen : SerializedMonoBehaviour
	{
		/// <summary>
		/// Bar widths in UI units: a bar starts 60 wide, and a player who reaches every target
		/// grows it by SliderDistance (500) to 560.
		/// </summary>
		private const int SliderStartLength = 60;
		private const int SliderMaxLength = 560;
		private const int SliderDistance = SliderMaxLength - SliderStartLength;
		/// <summary>
		/// Base points moved per animation tick, scaled by difficulty in AnimateSliders.
		/// </summary>
		private const int ScoreFraction = 20;

		public EndScreenManager EndScreenManager;
		public GameObject ScoreScreenGameObject;
		public RectTransform Header;
		public Dictionary<AvatarType, Sprite> AvatarSprites = new Dictionary<AvatarType, Sprite>();
		public Dictionary<AvatarType, Color> AvatarSliderColors = new Dictionary<AvatarType, Color>();
		public Button ContinueButton;
		public PlayerWidget[] PlayerWidgets;
		public Image[] ScoreTypeImages;
		public ScoreScreenElement[] ScoreScreenElements;

		private Vector2 _headerFirstPosition;
		/// <summary>
		/// These position and score arrays have four entries, one per score type or per player row.
		/// </summary>
		private Vector2[] _scoreTypeImageFirstPositions = new Vector2[4];
		private Vector2[] _scoreScreenElementsFirstPositions = new Vector2[4];
		private Vector2[] _playerWidgetFirstPositions = new Vector2[4];
		/// <summary>
		/// Sum of the three condition targets plus the education maximum; the divisor for
		/// _sliderFraction.
		/// </summary>
		private int _maxScore;

		private List<Player> _players;
		/// <summary>
		/// Bar growth per point, SliderDistance / _maxScore. For example, a _maxScore of 250 gives
		/// 2 units per point.
		/// </summary>
		private float _sliderFraction;
		private Condition _winningCondition;
		private int _educationHighestScore;
		private int[] _healthScores = new int[4];
		private int[] _wealthScores = new int[4];
		private int[] _happinessScores = new int[4];
		private int[] _educationScores = new int[4];


		private void Awake()
		{
			// The education maximum is chosen by difficulty type because the victory condition has
			// no education field. Any other type throws.
			_winningCondition = EndScreenManager.LevelManager.Difficulty.GetVictoryCondition(EndScreenManager.LevelManager.Game.Difficulty);
			_maxScore = _winningCondition.Health + _winningCondition.Wealth + _winningCondition.Happiness;
			switch (_winningCondition.Type)
			{
				case DifficultyType.Easy:
					_educationHighestScore += ShortValue;
					break;
				case DifficultyType.Normal:
					_educationHighestScore += MediumValue;
					break;
				case DifficultyType.Hard:
					_educationHighestScore += LongValue;
					break;
				case DifficultyType.Extreme:
					_educationHighestScore += MarathonValue;
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
			_maxScore += _educationHighestScore;
			_sliderFraction = (float)SliderDistance / _maxScore;
			// Each element's layout position is stored before it is moved off-screen;
			// StartAnimations tweens back to these stored positions.
			_headerFirstPosition = Header.anchoredPosition;
			Header.anchoredPosition = new Vector2(_headerFirstPosition.x, 100);
			for (int i = 0; i < ScoreTypeImages.Length; i++)
			{
				_scoreTypeImageFirstPositions[i] = ScoreTypeImages[i].rectTransform.anchoredPosition;
				ScoreTypeImages[i].rectTransform.anchoredPosition = new Vector2(ScoreTypeImages[i].rectTransform.anchoredPosition.x, 1000);
			}
			for (int i = 0; i < ScoreScreenElements.Length; i++)
			{
				// RectTransform is hidden in the inspector and only assigned here, so Test and
				// StartAnimations depend on Awake having run.
				ScoreScreenElements[i].RectTransform = ScoreScreenElements[i].GetComponent<RectTransform>();
				_scoreScreenElementsFirstPositions[i] = ScoreScreenElements[i].RectTransform.anchoredPosition;
				ScoreScreenElements[i].RectTransform.anchoredPosition = new Vector2(ScoreScreenElements[i].RectTransform.anchoredPosition.x, -1000);
			}
		}

		public void Show()
		{
			// Starting at -1 lets the first player with a non-negative total take the lead.
			int highestScore = -1;
			ScoreScreenGameObject.SetActive(true);
			_players = EndScreenManager.LevelManager.Game.PlayerShepherd.GetPlayers();
			Player winner = _players[0];

			for (int i = 0; i < _players.Count; i++)
			{
				Player player = _players[i];
				ScoreScreenElements[i].gameObject.SetActive(true);
				// Resets the row, because AnimateSliders adds to Score and widens the bar from the
				// start length.
				ScoreScreenElements[i].Score = 0;
				ScoreScreenElements[i].ScoreText.text = "0";
				ScoreScreenElements[i].AvatarImage.sprite = AvatarSprites[player.AvatarType];
				ScoreScreenElements[i].AvatarImage.SetNativeSize();
				ScoreScreenElements[i].SliderInner.color = AvatarSliderColors[player.AvatarType];
				ScoreScreenElements[i].Slider.sizeDelta = new Vector2(SliderStartLength, ScoreScreenElements[i].Slider.sizeDelta.y);
				// Clamping keeps each score within its target, so these three bar segments never
				// pass their share of the bar.
				_wealthScores[i] = Mathf.Clamp(player.Wealth, 0, _winningCondition.Wealth);
				_healthScores[i] = Mathf.Clamp(player.Health.Score, 0, _winningCondition.Health);
				_happinessScores[i] = Mathf.Clamp(player.Happiness.Score, 0, _winningCondition.Happiness);
				_educationScores[i] = EndScreenManager.LevelManager.Difficulty.GetEducationScoreForPlayer(player, EndScreenManager.LevelManager.Game.Difficulty);
				// Sets each axis line to the full value; AnimateSliders later redraws it with the
				// shrinking remainder.
				PlayerWidgets[i].RotateLine(_healthScores[i], _winningCondition.Health, PlayerWidget.Axis.Top, true);
				PlayerWidgets[i].RotateLine(_wealthScores[i], _winningCondition.Wealth, PlayerWidget.Axis.Left, true);
				PlayerWidgets[i].RotateLine(_happinessScores[i], _winningCondition.Happiness, PlayerWidget.Axis.Bottom, true);
				PlayerWidgets[i].RotateLine(_educationScores[i], _educationHighestScore, PlayerWidget.Axis.Right, true);

				int playerScore = _wealthScores[i] + _healthScores[i] + _happinessScores[i] + _educationScores[i];
				Debug.Log("Player score screen: " + playerScore);
				// A strictly higher total takes the win. Offline, a tie switches the winner on a
				// coin flip. Online, the earlier player keeps it.
				if (playerScore > highestScore)
				{
					highestScore = playerScore;
					winner = player;
				}
				else if (!GameManager.IsOnline && playerScore == highestScore && UnityEngine.Random.Range(0f, 1f) > 0.5f)
				{
					winner = player;
				}
			}
			// Rows past the player count are hidden, so only players' rows animate.
			for (int i = _players.Count; i < ScoreScreenElements.Length; i++)
			{
				ScoreScreenElements[i].gameObject.SetActive(false);
			}
			// Clearing listeners first means calling Show again does not stack handlers. The
			// lambda captures the winner chosen in the loop above.
			ContinueButton.onClick.RemoveAllListeners();
			ContinueButton.onClick.AddListener(() =>
			{
				ScoreScreenGameObject.SetActive(false);
				foreach (PlayerWidget playerWidget in PlayerWidgets)
				{
					playerWidget.gameObject.SetActive(false);
				}
				for (int i = 0; i < EndScreenManager.LevelManager.PlayerManager.Tokens.Length; i++)
				{
					EndScreenManager.LevelManager.PlayerManager.Tokens[i].gameObject.SetActive(false);
				}
				EndScreenManager.WinnerPanel.Show(winner.AvatarType);
			});
			// Hidden until StartAnimations finishes, so the player cannot move on mid-animation.
			ContinueButton.gameObject.SetActive(false);
			StartCoroutine(StartAnimations());
		}


		/// <summary>
		/// The Odin button lets this run from the inspector. It parks the rows and header again,
		/// sets the icons to a height of 775 and then replays Show.
		/// </summary>
		[Button]
		public void Test()
		{
			for (int i = 0; i < ScoreScreenElements.Length; i++)
			{
				ScoreScreenElements[i].RectTransform.anchoredPosition = new Vector2(ScoreScreenElements[i].RectTransform.anchoredPosition.x, -1000);
			}
			Header.anchoredPosition = new Vector2(Header.anchoredPosition.x, 100);
			for (int i = 0; i < ScoreTypeImages.Length; i++)
			{
				ScoreTypeImages[i].rectTransform.anchoredPosition = new Vector2(ScoreTypeImages[i].rectTransform.anchoredPosition.x, 775);
			}
			Show();
		}

		/// <summary>
		/// Rows slide in one after another, 0.25 s apart, then the header drops in. Each score type
		/// then gets icon drop, zoom, bar fill and zoom out, in the order health, wealth,
		/// education, happiness.
		/// </summary>
		private IEnumerator StartAnimations()
		{
			for (int i = 0; i < _players.Count; i++)
			{
				ScoreScreenElements[i].RectTransform.DOAnchorPos(_scoreScreenElementsFirstPositions[i], 0.255f);
				yield return new WaitForSeconds(0.25f);
			}
			Header.DOAnchorPos(_headerFirstPosition, 0.25f).SetEase(Ease.OutBack);
			yield return new WaitForSeconds(0.2f);
			ScoreTypeImages[(int)ScoreType.Health].rectTransform.DOAnchorPos(_scoreTypeImageFirstPositions[(int)ScoreType.Health], 0.4f).SetEase(Ease.OutBack);
			yield return new WaitForSeconds(0.2f);
			yield return ZoomHeader(ScoreType.Health);
			yield return AnimateSliders(ScoreType.Health);
			yield return ZoomOutHeader(ScoreType.Health);

			ScoreTypeImages[(int)ScoreType.Wealth].rectTransform.DOAnchorPos(_scoreTypeImageFirstPositions[(int)ScoreType.Wealth], 0.4f).SetEase(Ease.OutBack);
			yield return new WaitForSeconds(0.2f);
			yield return ZoomHeader(ScoreType.Wealth);
			yield return AnimateSliders(ScoreType.Wealth);
			yield return ZoomOutHeader(ScoreType.Wealth);

			ScoreTypeImages[(int)ScoreType.Education].rectTransform.DOAnchorPos(_scoreTypeImageFirstPositions[(int)ScoreType.Education], 0.4f).SetEase(Ease.OutBack);
			yield return new WaitForSeconds(0.2f);
			yield return ZoomHeader(ScoreType.Education);
			yield return AnimateSliders(ScoreType.Education);
			yield return ZoomOutHeader(ScoreType.Education);

			ScoreTypeImages[(int)ScoreType.Happiness].rectTransform.DOAnchorPos(_scoreTypeImageFirstPositions[(int)ScoreType.Happiness], 0.4f).SetEase(Ease.OutBack);
			yield return new WaitForSeconds(0.2f);
			yield return ZoomHeader(ScoreType.Happiness);
			yield return AnimateSliders(ScoreType.Happiness);
			yield return ZoomOutHeader(ScoreType.Happiness);

			// The button appears and takes selection only after every type has filled, so keyboard
			// or pad input lands on it.
			ContinueButton.gameObject.SetActive(true);
			SetFirstSelectableElement();
		}

		public void SetFirstSelectableElement()
		{
			EventSystem.current.SetSelectedGameObject(ContinueButton.gameObject);
		}

		/// <summary>
		/// The icon grows to double size; the wait is longer than the 0.4 s tween, so filling
		/// starts after the zoom ends.
		/// </summary>
		private IEnumerator ZoomHeader(ScoreType scoreType)
		{
			ScoreTypeImages[(int)scoreType].rectTransform.DOScale(2, 0.4f).SetEase(Ease.OutQuint);
			yield return new WaitForSeconds(0.5f);
		}

		private IEnumerator ZoomOutHeader(ScoreType scoreType)
		{
			ScoreTypeImages[(int)scoreType].rectTransform.DOScale(1, 0.2f);
			yield return new WaitForSeconds(0.5f);
		}

		/// <summary>
		/// Every 0.016 s, each player moves up to a step of points from the remaining score array
		/// into the displayed score and bar. The loop ends when every player's remainder is zero,
		/// which leaves those arrays empty.
		/// </summary>
		private IEnumerator AnimateSliders(ScoreType scoreType)
		{
			int finished = 0;
			// The fill sound plays once for all players and is stopped after the loop.
			MasterAudio.PlaySound("score-fill1");
			for (int i = 0; i < _players.Count; i++)
			{
				switch (scoreType)
				{
					case ScoreType.Health:
						PlayerWidgets[i].HealthParticleSystem.Play();
						break;
					case ScoreType.Wealth:
						PlayerWidgets[i].WealthParticleSystem.Play();
						break;
					case ScoreType.Education:
						PlayerWidgets[i].EducationParticleSystem.Play();
						break;
					case ScoreType.Happiness:
						PlayerWidgets[i].HappinessParticleSystem.Play();
						break;
					default:
						throw new ArgumentOutOfRangeException(nameof(scoreType), scoreType, null);
				}
			}
			while (finished < _players.Count)
			{
				yield return new WaitForSeconds(0.016f);
				finished = 0;
				for (int i = 0; i < _players.Count; i++)
				{
					// The step grows with difficulty: if the type's integer value is 1, each tick
					// moves 40 points.
					int scoreFraction = ScoreFraction * ((int)_winningCondition.Type + 1);
					bool isDone;
					ParticleSystem particleSystem;
					switch (scoreType)
					{
						case ScoreType.Health:
							int healthScore = _healthScores[i];
							// isDone is read before subtracting. With 50 points and a step of 20,
							// the ticks move 20, 20 and 10, and a fourth tick moves 0 and marks
							// the player done.
							isDone = healthScore <= 0;
							scoreFraction = healthScore < scoreFraction ? healthScore : scoreFraction;
							_healthScores[i] -= scoreFraction;
							PlayerWidgets[i].RotateLine(_healthScores[i], _winningCondition.Health, PlayerWidget.Axis.Top);
							particleSystem = PlayerWidgets[i].HealthParticleSystem;
							break;
						case ScoreType.Wealth:
							int wealthScore = _wealthScores[i];
							isDone = wealthScore <= 0;
							scoreFraction = wealthScore < scoreFraction ? wealthScore : scoreFraction;
							_wealthScores[i] -= scoreFraction;
							PlayerWidgets[i].RotateLine(_wealthScores[i], _winningCondition.Wealth, PlayerWidget.Axis.Left);
							particleSystem = PlayerWidgets[i].WealthParticleSystem;
							break;
						case ScoreType.Happiness:
							int happinessScore = _happinessScores[i];
							isDone = happinessScore <= 0;
							scoreFraction = happinessScore < scoreFraction ? happinessScore : scoreFraction;
							_happinessScores[i] -= scoreFraction;
							PlayerWidgets[i].RotateLine(_happinessScores[i], _winningCondition.Happiness, PlayerWidget.Axis.Bottom);
							particleSystem = PlayerWidgets[i].HappinessParticleSystem;
							break;
						case ScoreType.Education:
							int educationScore = _educationScores[i];
							isDone = educationScore <= 0;
							scoreFraction = educationScore < scoreFraction ? educationScore : scoreFraction;
							_educationScores[i] -= scoreFraction;
							PlayerWidgets[i].RotateLine(_educationScores[i], _educationHighestScore, PlayerWidget.Axis.Right);
							particleSystem = PlayerWidgets[i].EducationParticleSystem;
							break;
						default:
							throw new ArgumentOutOfRangeException(nameof(scoreType), scoreType, null);
					}
					ScoreScreenElement scoreScreenElement = ScoreScreenElements[i];
					scoreScreenElement.Score += scoreFraction;
					scoreScreenElement.ScoreText.text = scoreScreenElement.Score.ToString();
					Vector2 sliderSizeDelta = scoreScreenElement.Slider.sizeDelta;
					// The bar widens in proportion to the points moved this tick, so over the four
					// types it reaches 60 + _sliderFraction × total.
					sliderSizeDelta = new Vector2(sliderSizeDelta.x + _sliderFraction * scoreFraction, sliderSizeDelta.y);
					scoreScreenElement.Slider.sizeDelta = sliderSizeDelta;
					// finished is recounted every tick, so the loop exits only on a tick where
					// every player is done at once.
					if (isDone)
					{
						if (particleSystem && !particleSystem.isStopped)
						{
							particleSystem.Stop();
						}
						finished++;
					}
				}
			}
			MasterAudio.StopAllOfSound("score-fill1");
		}
	}
}
