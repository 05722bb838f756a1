// Stand-in for Rewired.Integration.UnityUI.RewiredStandaloneInputModule: the scene's UI input module, referenced by the
// game but never called; the console sends the UI events itself.
using UnityEngine.EventSystems;

namespace Rewired.Integration.UnityUI
{
    public class RewiredStandaloneInputModule : UIBehaviour
    {
    }
}
