/*
 * Menu row that also carries a GameEvent reference.
 */
using Events;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Menus.MenuItems
{
  public class MessageItem : MenuItem
  {
    public GameEvent Event;
  }
}
