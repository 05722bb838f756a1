/*
 * Declares an empty component with no fields or methods.
 */
using UnityEngine;

namespace Menus
{
    public class MultiplayerLoading : MonoBehaviour
    {
    }
}
