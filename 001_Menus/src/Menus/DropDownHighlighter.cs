/*
 * Tints a Text with the High color while the element is hovered or selected, and sets it back to
 * Regular on pointer exit or deselect. Each handler only sets the color, so the most recent event
 * decides it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Menus
{
    public class DropDownHighlighter : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public Text Text;
        public Color Regular;
        public Color High;
        
        public void OnPointerEnter(PointerEventData eventData)
        {
            Text.color = High;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            Text.color = Regular;
        }

        public void OnSelect(BaseEventData eventData)
        {
            Text.color = High;
        }

        public void OnDeselect(BaseEventData eventData)
        {
            Text.color = Regular;
        }
    }
}
