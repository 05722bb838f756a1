/*
 * Previews an avatar on the parent AvatarSelection menu. Keyboard or gamepad selection always
 * switches the shown skin. Pointer hover does so only while the button is interactable, so avatars
 * that players have already picked are not previewed by mouse.
 */
using Types;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Menus
{
    public class AvatarButtonOnSelect : MonoBehaviour, ISelectHandler, IPointerEnterHandler
    {
        public AvatarType AvatarType;
        
        private AvatarSelection          _avatarSelection;
        private Button _button;

        public void Awake()
        {
            _avatarSelection = GetComponentInParent<AvatarSelection>();
            _button = GetComponent<Button>();
        }

        public void OnSelect(BaseEventData eventData)
        {
            _avatarSelection.ChangeAvatarSkin(AvatarType);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if(_button.interactable) _avatarSelection.ChangeAvatarSkin(AvatarType);
        }
    }
}
