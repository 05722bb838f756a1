// Stand-in for UnityEngine.UI.GraphicRaycaster: there is no screen geometry, so the pointer is over the object the
// console device last clicked through the mouse (Input.SimulateClick); it is a hit when it lies under this raycaster's
// canvas and has an active Graphic that takes raycasts.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : UIBehaviour
    {
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var pointed = Input.Pointed;
            if (!isActiveAndEnabled || pointed == null || !pointed.activeInHierarchy)
            {
                return;
            }
            var graphic = pointed.GetComponent<Graphic>();
            if (graphic == null || !graphic.isActiveAndEnabled || !graphic.raycastTarget)
            {
                return;
            }
            for (var t = pointed.transform; t != null; t = t.parent)
            {
                if (t == transform)
                {
                    resultAppendList.Add(new RaycastResult { gameObject = pointed });
                    return;
                }
            }
        }
    }
}
