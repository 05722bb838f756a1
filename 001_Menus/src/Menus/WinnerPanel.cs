/*
 * Shows the end-of-game winner screen, with the winner's sprite in the centre and other avatars as
 * floaters in four corners. Show activates the screen and particles, selects the menu button and
 * picks sprites from two avatar-keyed dictionaries. It then resizes each image to its sprite.
 * Update rocks all five images on sine waves every frame. The menu button resets a tutorial
 * preference, leaves the match when online and loads the menu scene. Awake caches the
 * RectTransforms that Update needs.
 */
using System.Collections.Generic;
using Network;
using Players;
using Sirenix.OdinInspector;
using Types;
using Types.Comparers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Menus
{
  public class WinnerPanel : SerializedMonoBehaviour
  {
    // Serialize Fields
    [SerializeField] private EndScreenManager _endScreenManager;
    [SerializeField] private GameObject _winnerScreenGameObject;
    [SerializeField] private GameObject _particleContainer;
    [SerializeField] private Button _menuButton;
    [SerializeField] private Image _winnerImage;
    [SerializeField] private Image _floaterImageTopLeft;
    [SerializeField] private Image _floaterImageTopRight;
    [SerializeField] private Image _floaterImageBottomLeft;
    [SerializeField] private Image _floaterImageBottomRight;
    /// <summary>
    /// Filled in the inspector through SerializedMonoBehaviour; Show indexes both dictionaries
    /// directly, so a missing avatar type throws KeyNotFoundException.
    /// </summary>
    [SerializeField] private Dictionary<AvatarType, Sprite> _winnerSprites = new Dictionary<AvatarType, Sprite>();
    [SerializeField] private Dictionary<AvatarType, Sprite> _floaterSprites = new Dictionary<AvatarType, Sprite>();

    // Cached Components
    private RectTransform _winnerRectTransform;
    private RectTransform _floaterRectTransformTopLeft;
    private RectTransform _floaterRectTransformTopRight;
    private RectTransform _floaterRectTransformBottomLeft;
    private RectTransform _floaterRectTransformBottomRight;

    private void Awake()
    {
      // Registered once here, so the button calls MainMenu no matter how often Show runs.
      _menuButton.onClick.AddListener(MainMenu);

      _winnerRectTransform = _winnerImage.GetComponent<RectTransform>();
      _floaterRectTransformTopLeft = _floaterImageTopLeft.GetComponent<RectTransform>();
      _floaterRectTransformTopRight = _floaterImageTopRight.GetComponent<RectTransform>();
      _floaterRectTransformBottomLeft = _floaterImageBottomLeft.GetComponent<RectTransform>();
      _floaterRectTransformBottomRight = _floaterImageBottomRight.GetComponent<RectTransform>();
    }

    public void Show(AvatarType winnerType)
    {
      _winnerScreenGameObject.SetActive(true);
      _particleContainer.SetActive(true);

      // Gives the menu button focus so keyboard or gamepad input works without a mouse click.
      SetFirstSelectableElement();

      // Set Winner
      _winnerImage.sprite = _winnerSprites[winnerType];
      _winnerImage.SetNativeSize();

      // Set Floaters
      foreach (Player player in _endScreenManager.LevelManager.Game.PlayerShepherd.GetPlayers())
        if (player.AvatarType == AvatarType.Elderly && winnerType != AvatarType.Elderly)
        {
          _floaterImageTopRight.sprite = _floaterSprites[AvatarType.Elderly];
          break;
        }

      // Each named case fills the three other corners with the avatars that did not win.
      switch (winnerType)
      {
        case AvatarType.Baby:
          _floaterImageTopLeft.sprite = _floaterSprites[AvatarType.Female];
          _floaterImageBottomLeft.sprite = _floaterSprites[AvatarType.Male];
          _floaterImageBottomRight.sprite = _floaterSprites[AvatarType.Teen];
          break;

        case AvatarType.Teen:
          _floaterImageTopLeft.sprite = _floaterSprites[AvatarType.Female];
          _floaterImageBottomLeft.sprite = _floaterSprites[AvatarType.Male];
          _floaterImageBottomRight.sprite = _floaterSprites[AvatarType.Baby];
          break;

        case AvatarType.Male:
          _floaterImageTopLeft.sprite = _floaterSprites[AvatarType.Female];
          _floaterImageBottomLeft.sprite = _floaterSprites[AvatarType.Baby];
          _floaterImageBottomRight.sprite = _floaterSprites[AvatarType.Teen];
          break;
        case AvatarType.Female:
          _floaterImageTopLeft.sprite = _floaterSprites[AvatarType.Male];
          _floaterImageBottomLeft.sprite = _floaterSprites[AvatarType.Baby];
          _floaterImageBottomRight.sprite = _floaterSprites[AvatarType.Teen];
          break;
        // Any other winner, such as Elderly, gets Baby, Teen, Male and Female in all four corners,
        // overwriting top-right.
        default:
          _floaterImageTopLeft.sprite = _floaterSprites[AvatarType.Baby];
          _floaterImageTopRight.sprite = _floaterSprites[AvatarType.Teen];
          _floaterImageBottomLeft.sprite = _floaterSprites[AvatarType.Male];
          _floaterImageBottomRight.sprite = _floaterSprites[AvatarType.Female];
          break;
      }

      // Resizes each floater to its new sprite's pixel size.
      _floaterImageTopLeft.SetNativeSize();
      _floaterImageTopRight.SetNativeSize();
      _floaterImageBottomLeft.SetNativeSize();
      _floaterImageBottomRight.SetNativeSize();
    }

    private void Update()
    {
      RotateEffect(_winnerRectTransform, 2, 5);
      RotateEffect(_floaterRectTransformTopLeft, 1.5f, 3);
      RotateEffect(_floaterRectTransformTopRight, 1.4f, 2.6f);
      RotateEffect(_floaterRectTransformBottomLeft, 1.6f, 4);
      RotateEffect(_floaterRectTransformBottomRight, 1.45f, 2.2f);
    }

    /// <summary>
    /// Sets the z angle to sin(time * speed) * distance degrees and keeps x and y. With speed 2 and
    /// distance 5 the image swings between -5 and 5 degrees, a full cycle every pi seconds. The
    /// angle is absolute, so it never drifts.
    /// </summary>
    private static void RotateEffect(RectTransform rt, float speed, float distance)
    {
      var localRotation = rt.eulerAngles;
      rt.eulerAngles = new Vector3(localRotation.x, localRotation.y, 0 + Mathf.Sin(Time.time * speed) * distance);
    }

    public void SetFirstSelectableElement()
    {
      // Needs an active EventSystem in the scene.
      EventSystem.current.SetSelectedGameObject(_menuButton.gameObject);
    }

    private static void MainMenu()
    {
      // Resets the Tutorial preference to 0 before leaving.
      PlayerPrefs.SetInt("Tutorial", 0);
      // Leaves the network match before the scene changes, only in online games.
      if (Game.GameManager.IsOnline)
        NetworkManager.Instance.LeaveMatch();
      SceneManager.LoadScene("Menu");
    }
  }
}
