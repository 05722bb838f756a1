/*
 * Tags an avatar prefab or instance with the AvatarType it stands for.
 */
using Types;
using UnityEngine;

namespace Maps
{
  public class MapAvatar : MonoBehaviour
  {
    public AvatarType AvatarType;
  }
}
