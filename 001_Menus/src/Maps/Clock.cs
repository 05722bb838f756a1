/*
 * Shows elapsed time as a radial fill and a rotating hand, with the time split into 240 slices.
 * IncrementClock adds slices and caps the total at 240. It then either sets the fill and the hand
 * at once or tweens them over the given time. Reset returns both to zero. Start must run first to
 * set the slice size.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Maps
{
  public class Clock : MonoBehaviour
  {
    [SerializeField] private Image _radial;
    [SerializeField] private Image _clockHand;

    // Const Fields
    private const int TimeSlices = 240; // 240 slices / 24 hour = 6 min/slice

    private float _sliceSize;
    private float _currentSlice;

    private void Start()
    {
      _sliceSize = 1f / TimeSlices;
      _currentSlice = 0f;
    }

    public void IncrementClock(int slices, float time = 0f)
    {
      _currentSlice += slices;

      // Clamp to last slice
      if (_currentSlice > TimeSlices)
        _currentSlice = TimeSlices;

      // Example: 60 slices times 1/240 gives a fill of 0.25 and a hand angle of -90 degrees.
      var fill = _currentSlice * _sliceSize;

      if (time > 0f)
      {
        // Update slowly instead
        DOTween.defaultEaseType = Ease.Linear;
        DOTween.To(() => _radial.fillAmount, x => _radial.fillAmount = x, fill, time);
        // A negative z angle turns the hand clockwise, one full turn over all 240 slices.
        _clockHand.transform.DORotate(new Vector3(0, 0, -360 * _currentSlice / TimeSlices), time, RotateMode.Fast);
      }
      else
      {
        // Update directly
        _radial.fillAmount = fill;
        _clockHand.transform.rotation = Quaternion.Euler(0, 0, -360 * fill);
      }
    }

    public void Reset()
    {
      _radial.fillAmount = 0;
      _clockHand.transform.rotation = Quaternion.Euler(Vector3.zero);
      _currentSlice = 0;
    }
  }
}
