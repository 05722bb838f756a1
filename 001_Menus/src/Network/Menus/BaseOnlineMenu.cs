/*
 * Holds the GameObject that a menu offers as its first UI selection target.
 */
using Menus;
using UnityEngine;
using UnityEngine.UI;

namespace Network.Menus
{
    public class BaseOnlineMenu : MonoBehaviour
    {
        public GameObject FirstSelectedObject;
    }
}
