/*
 * Map node that adds a building type, which MapManager matches to start and end journeys.
 */
using Types;

namespace Maps
{
  public class BuildingNode : MapNode
  {
    // Public Fields
    public BuildingType Type;
  }
}
