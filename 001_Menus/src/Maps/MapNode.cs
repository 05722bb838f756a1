/*
 * Ring node of the map; MapManager.Awake sets its neighbours, and Start links an attached building
 * node back to it.
 */
using UnityEngine;

namespace Maps
{
  public class MapNode : MonoBehaviour
  {
    // Public Fields
    public NodeInfo NextNode;
    public NodeInfo PrevNode;
    public BuildingNode BuildingExit;

    private void Start()
    {
      if (BuildingExit)
      {
        // Both neighbours of the building node are this node, so any route out of a building steps
        // onto its ring node first.
        BuildingExit.NextNode = new NodeInfo(this, Vector3.Distance(transform.position, BuildingExit.transform.position));
        BuildingExit.PrevNode = BuildingExit.NextNode;
      }
    }
  }
}
