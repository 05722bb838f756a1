using UnityEngine;

namespace Menus
{
  /// <summary>
  /// Carries an integer Index set per content object in the inspector.
  /// </summary>
  public class TabContent : MonoBehaviour
  {
    // Public Fields
    public int Index;
  }
}
