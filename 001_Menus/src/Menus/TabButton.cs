/*
 * Shows a tab as on or off by swapping its sprite, its button's normal tint and the scale of the
 * icon in its first child. SetButtonOn also makes the button non-interactable, and SetButtonOff
 * makes it clickable again. The EventSystem's select and deselect events enlarge and restore the
 * icon the same way. Awake caches the components and the icon's starting scale, which every resize
 * is measured from.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Menus
{
  [RequireComponent(typeof(Image))]
  [RequireComponent(typeof(Button))]
  public class TabButton : MonoBehaviour, ISelectHandler, IDeselectHandler
  {
    #region Public Accessors

    public Button Button { get { return _button; } }

    #endregion

    #region Fields

    [SerializeField] private Color _tabOnColor = Color.red;
    [SerializeField] private Color _tabOffColor = Color.white;
    [SerializeField] private Sprite _tabOnSprite;
    [SerializeField] private Sprite _tabOffSprite;

    private Button _button;
    private Image _image;
    private Image _icon;
    private Vector3 _iconScale;

    #endregion

    #region Private Methods

    private void Awake()
    {
      _button = GetComponent<Button>();
      _image = GetComponent<Image>();
      // The icon is the Image on the first child, so the button needs at least one child.
      _icon = transform.GetChild(0).GetComponent<Image>();
      // Captured once, so repeated on or select calls always land on the same enlarged size
      // instead of growing.
      _iconScale = _icon.transform.localScale;
    }

    private void ChangeColor(Color color)
    {
      // ColorBlock is a struct, so it is copied, changed and assigned back; editing it in place
      // would not reach the button.
      var colors = Button.colors;
      colors.normalColor = color;
      Button.colors = colors;
    }

    #endregion

    #region Public Methods

    public void SetButtonOn()
    {
      // set sprite
      _image.sprite = _tabOnSprite;

      // chagne the color
      ChangeColor(_tabOnColor);

      // scale
      _button.interactable = false;
      // A base scale of 1 becomes 1.1 on both axes.
      _icon.rectTransform.localScale = new Vector2(_iconScale.x + 0.1f, _iconScale.y + 0.1f);
    }

    public void SetButtonOff()
    {
      // set sprite
      _image.sprite = _tabOffSprite;

      // change the color
      ChangeColor(_tabOffColor);

      // scale
      _button.interactable = true;
      _icon.rectTransform.localScale = new Vector2(_iconScale.x, _iconScale.y);
    }

    public void OnSelect(BaseEventData eventData)
    {
      _icon.rectTransform.localScale = new Vector2(_iconScale.x + 0.1f, _iconScale.y + 0.1f);
    }

    public void OnDeselect(BaseEventData eventData)
    {
      _icon.rectTransform.localScale = new Vector2(_iconScale.x, _iconScale.y);
    }

    #endregion
  }
}
