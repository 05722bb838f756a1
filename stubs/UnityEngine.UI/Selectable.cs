// Stand-in for UnityEngine.UI.Selectable and its ColorBlock, SpriteState and Navigation: interactable state, the
// transition settings kept as values, and selection through the EventSystem (Select, and on pointer down as Unity does).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler
    {
        public bool interactable { get; set; } = true;

        public ColorBlock colors { get; set; }

        public SpriteState spriteState { get; set; }

        public Navigation navigation { get; set; }

        public virtual void Select()
        {
            if (EventSystem.current == null || EventSystem.current.AlreadySelecting)
            {
                return;
            }
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable && EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }
        }
    }

    public struct ColorBlock
    {
        public Color normalColor { get; set; }

        public Color highlightedColor { get; set; }

        public Color pressedColor { get; set; }

        public Color disabledColor { get; set; }

        public float colorMultiplier { get; set; }

        public float fadeDuration { get; set; }
    }

    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }

        public Sprite disabledSprite { get; set; }
    }

    public struct Navigation
    {
        public Selectable selectOnUp { get; set; }

        public Selectable selectOnDown { get; set; }
    }
}
