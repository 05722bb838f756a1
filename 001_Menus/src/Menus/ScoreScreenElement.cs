/*
 * Holds one player's score-row widgets; ScoreScreen sets RectTransform in Awake and accumulates
 * Score.
 */
using Types;
using UnityEngine;
using UnityEngine.UI;

namespace Menus
{
	public class ScoreScreenElement : MonoBehaviour
	{
		[HideInInspector]
		public RectTransform RectTransform;
		public int Score;
		public Text ScoreText;
		public Image AvatarImage;
		public RectTransform Slider;
		public Image SliderInner;
	}
}
