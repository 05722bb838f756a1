/*
 * Receives the integer id of a selected menu item.
 */
namespace Menus {
    public interface IMenuItemDelegate {
        void OnItemSelected(int id);
    }
}
