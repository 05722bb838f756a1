/*
 * Serializable wrapper that forwards clock increments and resets to a single Clock component.
 */
using UnityEngine;

namespace Maps
{
  [System.Serializable]
  public class ClockManager
  {
    [SerializeField] private Clock _clock;

    public void IncrementClock(int slices, float time = 0f)
    {
      _clock.IncrementClock(slices, time);
    }

    public void ResetClocks()
    {
      _clock.Reset();
    }
  }
}
