/*
 * Fades a blur sprite in and out with DOTween and hides a set of culling objects while it is fully
 * shown. Show kills any running fade and sets whether the required Image blocks raycasts. It then
 * activates the sprite and fades it to opaque, and deactivates the culling objects only when that
 * fade completes. Hide reactivates them at once, stops raycast blocking and fades to transparent,
 * deactivating the sprite at the end. Start puts the sprite in its hidden, clear state before
 * either call.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Maps
{
  [RequireComponent(typeof(Image))]
  public class BlurOverlay : MonoBehaviour
  {
    // Serialize Fields
    [SerializeField] private SpriteRenderer _blurSprite;

    // Cached Components
    [SerializeField] private Image _image;
    private Tweener _tweener;

    // Const Fields
    private const float ShowSpeed = 0.25f;
    private const float HideSpeed = 0.25f;
    private readonly Color _visibleColor = new Color(1f, 1f, 1f, 1f);
    private readonly Color _invisibleColor = new Color(1f, 1f, 1f, 0f);

    /// <summary>
    /// Objects switched off while the overlay is opaque and switched back on as soon as Hide
    /// starts.
    /// </summary>
    public GameObject[] _cullingObjects;

    // Use this for initialization
    private void Start()
    {
      // Disable raycast target by default
      _image.raycastTarget = false;
      _blurSprite.gameObject.SetActive(false);
      _blurSprite.color = _invisibleColor;
    }

    public void Show(bool onClick)
    {
      // Kill tween candidates
      _tweener.Kill(false);

      // Enable raycast target
      _image.raycastTarget = onClick;
      _blurSprite.gameObject.SetActive(true);

      // Animate
      _tweener = _blurSprite.DOColor(_visibleColor, ShowSpeed);
      _tweener.OnComplete(() =>
      {
        foreach (var t in _cullingObjects)
        {
          t.SetActive(false);
        }
      });
    }

    public void Hide()
    {
      // Kill tween candidates
      _tweener.Kill(false);

      // Disable raycast target
      _image.raycastTarget = false;

      foreach (var t in _cullingObjects)
      {
        t.SetActive(true);
      }

      // Animate
      _tweener = _blurSprite.DOColor(_invisibleColor, HideSpeed);
      _tweener.OnComplete(() => _blurSprite.gameObject.SetActive(false));
    }
  }
}
