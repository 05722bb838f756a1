// Stand-in for UnityEngine.UI.Shadow: a mesh effect that is only switched on and off (enabled); nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Shadow : UIBehaviour
    {
    }
}
