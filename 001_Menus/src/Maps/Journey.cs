/*
 * Holds an avatar's route as an ordered list of legs, each naming the next node and the distance
 * to it. A cursor walks the list. GetCurrentPath returns the leg at the cursor, IncrementIndex
 * advances it, and IsComplete turns true once the cursor passes the last leg. GetEndNode casts the
 * last leg's target to BuildingNode, so the route must end at one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Maps
{
  public class Journey
  {
    public readonly float TotalDistance;
    public readonly GameObject Avatar;
    private readonly List<JourneyPath> _path;
    /// <summary>
    /// Starts at 0, the first leg.
    /// </summary>
    private int _currentIndex;

    public Journey(List<JourneyPath> path, float totalDistance, GameObject avatar)
    {
      _path = path;
      TotalDistance = totalDistance;
      Avatar = avatar;
    }

    public JourneyPath GetCurrentPath()
    {
      // Only valid while IsComplete is false; at the end the index equals Count and the list
      // indexer throws.
      return _path[_currentIndex];
    }

    public BuildingNode GetEndNode()
    {
      return (BuildingNode)_path[_path.Count - 1].NextNode;
    }

    public void IncrementIndex()
    {
      _currentIndex++;
    }

    public bool IsComplete()
    {
      return _currentIndex == _path.Count;
    }
  }

  public class JourneyPath
  {
    public readonly float Distance;
    public readonly MapNode NextNode;

    public JourneyPath(MapNode nextNode, float distance)
    {
      NextNode = nextNode;
      Distance = distance;
    }
  }
}
