/*
 * Plays a banner animation announcing the next player and week, then hands control back to the
 * week manager. AnimateIn places both panels off screen at opposite ends, picks sprites by player
 * id, tints the front by avatar colour and slides both to the middle. A coroutine then pauses and
 * slides them out the other way. Finally they are hidden and RoundStartContinued is called.
 * WeekManager must be set before AnimateIn runs.
 */
using System.Collections;
using I2.Loc;
using Level;
using Types;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Activities {
	public class NextPlayerAnnouncement : MonoBehaviour {
		private const float StartPos = -950f;
		private const float MiddlePos = 130f;
		private const float MiddlePos2 = -145f;
		private const float EndPos = 950f;
		
		private const float AnimationDuration = 0.45f;
		private const float PauseDuration = 0.45f;
		
		[SerializeField] private Image _back;
		[SerializeField] private Image _front;
		[SerializeField] private RectTransform _week;
		[SerializeField] private LocalizationParamsManager _weekParams;

		[SerializeField] private Sprite[] _backSprites;
		[SerializeField] private Sprite[] _frontSprites;

		private RectTransform _rectTransform;

		private Localize _weekText;

		public WeekManager WeekManager { private get; set; }
		
		private void Awake() {
			_rectTransform = GetComponent<RectTransform>();
			_weekText = _weekParams.GetComponent<Localize>();
		}

		public void AnimateIn(int playerId, int week, AvatarType avatarType, bool finalWeek) {
			// The banner rises from below (-950) while the week label drops from above (950), so
			// the two cross on the way to their middle positions.
			_rectTransform.anchoredPosition = new Vector2(0f, StartPos);
			_week.anchoredPosition = new Vector2(0f, EndPos);
			
			SetVisibility(true);

			// playerId indexes both sprite arrays directly, so it must be below each array's
			// length.
			_back.sprite = _backSprites[playerId];
			_front.sprite = _frontSprites[playerId];
			_front.color = WeekManager.LevelManager.PlayerManager.AvatarColors[(int) avatarType];

			// The final week swaps the localization term instead of filling the WEEK parameter.
			if (finalWeek)
				_weekText.Term = "k_ui_final_week";
			else
				_weekParams.SetParameterValue("WEEK", week.ToString());
			
			// Only the banner's tween drives the sequence; the week tween runs alongside it for
			// the same time with no callback.
			_rectTransform.DOAnchorPosY(MiddlePos, AnimationDuration).OnComplete(() => {
				StartCoroutine(OnAnimatingToCenterCompleted());
			}).SetEase(Ease.OutBack);

			_week.DOAnchorPosY(MiddlePos2, AnimationDuration).SetEase(Ease.OutBack);
		}

		private IEnumerator OnAnimatingToCenterCompleted() {
			yield return new WaitForSeconds(PauseDuration);
			
			// The exit keeps the same direction of travel: the banner leaves at the top, the label
			// at the bottom.
			_rectTransform.DOAnchorPosY(EndPos, AnimationDuration).OnComplete(OnAnimatingOutCompleted).SetEase(Ease.InBack);
			_week.DOAnchorPosY(StartPos, AnimationDuration).SetEase(Ease.InBack);
		}

		private void OnAnimatingOutCompleted() {
			SetVisibility(false);

			WeekManager.RoundStartContinued();
		}

		private void SetVisibility(bool isVisible) {
			_back.gameObject.SetActive(isVisible);
			_front.gameObject.SetActive(isVisible);
			_week.gameObject.SetActive(isVisible);
		}
	}
}
