/*
 * Menu transitions, where AnimateOut and AnimateOutBack take the menu being switched to.
 */
namespace Menus {
    public interface IGameMenu {

        void AnimateIn();

        void AnimateOut(IGameMenu newMenu);

        void AnimateOutBack(IGameMenu prevMenu);

        void AnimateInBack();

        void SetMenuActive(bool isActive);

        void OnBackButtonClicked();
    }
}
