/*
 * Builds a circular map from the ordered Nodes list and precomputes step counts between the
 * buildings that have exits on it. Awake links each node to its previous and next node with world
 * distances. Start collects building types in ring order and fills a lookup keyed by from and to
 * types, which the distance and direction queries read. CreateJourney walks the ring in a chosen
 * direction from one building to another. AnimateAvatarToBuilding tweens the avatar along that
 * journey leg by leg, then charges time and updates the player's location and menus.
 * InitializeAvatars needs the player list from LevelManager and must run before any avatar lookup.
 */
using System;
using System.Collections.Generic;
using Buildings;
using DG.Tweening;
using Level;
using Players;
using Types;
using Types.Comparers;
using UnityEngine;

namespace Maps
{

  /// <summary>
  /// A neighbouring node together with the world distance to it.
  /// </summary>
  public struct NodeInfo
  {
    public readonly MapNode Node;
    public readonly float Distance;

    public NodeInfo(MapNode node, float distance)
    {
      Node = node;
      Distance = distance;
    }
  }

  public class MapManager : MonoBehaviour
  {
    /// <summary>
    /// Seconds per world unit: a leg of 20 units takes 2 seconds.
    /// </summary>
    public static float AvatarMapSpeed = 0.1f;
    public List<MapNode> Nodes;
    public List<BuildingNode> Buildings;
    public ClockManager ClockManager;
    public List<MapAvatar> AvatarPrefabs;
    public BlurOverlay BlurOverlay;
    public SpriteRenderer BlackWhiteOverlay;

    // Property
    public Dictionary<AvatarType, MapAvatar> Avatars
    {
      get { return _avatars; }
    }

    // Private Fields
    private Dictionary<AvatarType, MapAvatar> _avatars;
    private LevelManager _levelManager;

    /// <summary>
    /// Building types in ring order, rebuilt in Start; NextOrFirst and PreviousOrLast treat it as
    /// circular.
    /// </summary>
    private LinkedList<BuildingType> _buildingList = new LinkedList<BuildingType>();
    private int _buildingCount;
    /// <summary>
    /// Half the building count rounded down, the cut-off between going clockwise and anticlockwise.
    /// </summary>
    private int _buildingHalfCount;

    /// <summary>
    /// Key is the from type plus the to type times 64; the value is the forward step count from one
    /// to the other.
    /// </summary>
    private Dictionary<int, int> _buildingGraph;

    // Const Fields
    private const int IndexConstant = 64;
    /// <summary>
    /// The wraparound arithmetic uses this fixed count of twelve rather than the number of exits
    /// found in Start.
    /// </summary>
    private const int BuildingCount = 12;

    private void Awake()
    {
      _levelManager = GetComponent<LevelManager>();
      // Loop to load up information
      var total = Nodes.Count;
      // Starting prev at the last node closes the ring, so node 0's previous is the last node;
      // Nodes must not be empty.
      var prev = Nodes[total - 1];
      for (var i = 0; i < total; i++)
      {
        var node = Nodes[i];
        node.PrevNode = new NodeInfo(prev, Vector3.Distance(node.transform.position, prev.transform.position));
        // The last node's next wraps back to node 0.
        if (i == total - 1)
        {
          node.NextNode = new NodeInfo(Nodes[0], Vector3.Distance(node.transform.position, Nodes[0].transform.position));
        }
        else
        {
          node.NextNode = new NodeInfo(Nodes[i + 1], Vector3.Distance(node.transform.position, Nodes[i + 1].transform.position));
        }
        prev = node;
      }
    }

    private void Start()
    {
      BlurOverlay.gameObject.SetActive(true);
      _buildingList = new LinkedList<BuildingType>();

      foreach (var node in Nodes)
      {
        if (node.BuildingExit != null)
          _buildingList.AddLast(node.BuildingExit.Type);
      }
      _buildingCount = _buildingList.Count;

      // Twelve buildings give 6.
      _buildingHalfCount = (int)(_buildingCount * 0.5f);

      // Pre generate building graph
      _buildingGraph = new Dictionary<int, int>(_buildingCount * _buildingCount);

      var curr = _buildingList.First;
      for (var i = 0; i < _buildingCount; i++)
      {
        var next = _buildingList.First;
        for (var j = 0; j < _buildingCount; j++)
        {
          // Example: from value 3 and to value 5 gives 3 + 5 * 64 = 323; a building type listed
          // twice would make Add throw on a repeated key.
          var key = (int)curr.Value + ((int)next.Value * IndexConstant);

          // Calculate smaller distance
          var difference = i - j;
          // This turns i - j into steps forward from i to j. For i=2 and j=5, -3 becomes 3. For
          // i=5 and j=2, 3 becomes 12 - 3 = 9, the steps from 5 past 11 round to 2.
          if (difference > 0)
            difference = BuildingCount - difference;

          // Since this number can only reach -6 and 6, absolute
          _buildingGraph.Add(key, Math.Abs(difference));
          // NextOrFirst wraps from the tail back to the head, so j stays in step with the list
          // index.
          next = CircularLinkedList.NextOrFirst(next);
        }
        curr = CircularLinkedList.NextOrFirst(curr);
      }
    }

    public void InitializeAvatars()
    {
      // Instantiate avatars
      var players = _levelManager.Game.PlayerShepherd.GetPlayers();
      // Uses AvatarTypeComparer to compare keys, presized to the player count.
      _avatars = new Dictionary<AvatarType, MapAvatar>(players.Count, new AvatarTypeComparer());
      foreach (var player in players)
      {
        foreach (var avatarPrefab in AvatarPrefabs)
        {
          // Only the first prefab matching a player's type is instantiated; a player with no
          // matching prefab gets no avatar.
          if (player.AvatarType != avatarPrefab.AvatarType)
            continue;
          var avatar = Instantiate(avatarPrefab);
          _avatars.Add(player.AvatarType, avatar);
          // Must follow the Add, since it looks the new avatar up in the dictionary.
          MoveAvatarToPlayerLocation(player);
          break;
        }
      }
      // Only the current player's avatar ends up active.
      SetAvatarFront(_levelManager.PlayerManager.CurrentPlayer.AvatarType);
    }

    public void SetAvatarFront(AvatarType avatarType)
    {
      foreach (var avatarPair in _avatars)
      {
        var avatar = avatarPair.Value;

        if (avatarPair.Key == avatarType)
        {
          avatar.gameObject.SetActive(true);
        }
        else
        {
          avatar.gameObject.SetActive(false);
        }
      }
    }

    // From the right of type, move building from right down to type to left
    public BuildingType GetBuildingToRightOf(BuildingType type)
    {
      // Right means the next building in ring order, wrapping from last to first.
      return CircularLinkedList.NextOrFirst(_buildingList.Find(type)).Value;
    }

    // From the left of type, move building from left down to type to right
    public BuildingType GetBuildingToLeftOf(BuildingType type)
    {
      // Left means the previous building in ring order, wrapping from first to last.
      return CircularLinkedList.PreviousOrLast(_buildingList.Find(type)).Value;
    }

    public int GetDistanceToBuilding(BuildingType from, BuildingType to)
    {
      var key = (int)from + ((int)to * IndexConstant);
      var distance = _buildingGraph[key];
      // A stored 9 with half count 6 gives 12 - 9 = 3 steps the other way round.
      return distance <= _buildingHalfCount ? distance : BuildingCount - distance;
    }

    public DirectionType GetPathToBuilding(BuildingType from, BuildingType to)
    {
      var key = (int)from + ((int)to * IndexConstant);
      var distance = _buildingGraph[key];
      // A stored value up to half the count means following NextNode (Clockwise); an exact half
      // also goes Clockwise, and 9 goes AntiClockwise.
      return distance <= _buildingHalfCount ? DirectionType.Clockwise : DirectionType.AntiClockwise;
    }

    public Journey CreateJourney(AvatarType avatarType, BuildingType fromBuilding, BuildingType toBuilding, DirectionType direction)
    {

      // Get avatar and start move it (passing through some intermediates)
      var avatar = _avatars[avatarType].gameObject;
      MapNode curNode = null;
      var totalDistance = 0f;

      // No break, so the last Buildings entry whose type matches becomes the start.
      foreach (var node in Buildings)
      {
        if (node.Type != fromBuilding) continue;
        curNode = node;
      }

      // If no building matches, the first building is used instead; with none at all this throws.
      if (curNode == null)
      {
        if (Buildings.Count > 0)
          curNode = Buildings[0];
        else
          throw new IndexOutOfRangeException();
      }

      var list = new List<JourneyPath>();
      var notFound = true;

      // Capped at 100 legs; if the target exit is not reached by then, the check below throws.
      for (var iterations = 0; iterations < 100; iterations++)
      {
        // The first leg leaves the start building node for its ring node, because MapNode.Start
        // set both its neighbours to that node.
        var toNode = direction == DirectionType.AntiClockwise ? curNode.PrevNode.Node : curNode.NextNode.Node;
        var distance = direction == DirectionType.AntiClockwise ? curNode.PrevNode.Distance : curNode.NextNode.Distance;
        totalDistance += distance;
        var path = new JourneyPath(toNode, distance);
        list.Add(path);
        curNode = toNode;
        if (curNode.BuildingExit != null)
        {
          // When from equals to, this matches right after the first leg, so the journey goes out
          // to the ring node and back in.
          if (curNode.BuildingExit.Type == toBuilding)
          {
            // The last leg enters the building node, reusing the distance MapNode.Start stored, so
            // MapNode.Start must have run.
            distance = curNode.BuildingExit.NextNode.Distance;
            path = new JourneyPath(curNode.BuildingExit, distance);
            list.Add(path);
            totalDistance += distance;
            notFound = false;
            break;
          }
        }
      }

      // Fail safe
      if (notFound)
        throw new Exception();

      return new Journey(list, totalDistance, avatar);
    }

    /// <summary>
    /// Animates one leg per call. Each tween's OnComplete advances the cursor and calls this again.
    /// Once the journey is complete, time is spent once and the player's location and menus are
    /// updated.
    /// </summary>
    public void AnimateAvatarToBuilding(Journey journey, Player player, int timeCost)
    {
      if (journey.IsComplete())
      {
        player.TimePiece.SpendTime(timeCost);
        // Let current player click on buildings
        if (_levelManager.PlayerManager.CurrentPlayer == player && (player.IsMe || !player.IsHuman))
        {
          var type = journey.GetEndNode().Type;
          _levelManager.PlayerManager.SetPlayerLocation(type);
          if (player.OutOfTime)
            _levelManager.EventManager.PlayerIsOutOfTime();
          else
          {
            _levelManager.BuildingManager.ShowBuildingMenu(type);
            _levelManager.EventManager.ActionReceiver.PlayerOpenBuilding(type);
          }
        }
        else
        {
          _levelManager.PlayerManager.SetPlayerLocation(player, journey.GetEndNode().Type);
        }
        return;
      }

      // Get start position and end position and move avatar
      var duration = journey.GetCurrentPath().Distance * AvatarMapSpeed;
      var tweener = journey.Avatar.transform.DOMove(journey.GetCurrentPath().NextNode.transform.position, duration);
      tweener.SetEase(Ease.Linear);
      tweener.OnComplete(() =>
      {
        journey.IncrementIndex();
        AnimateAvatarToBuilding(journey, player, timeCost);
      });
    }

    /// <summary>
    /// Places the avatar on the exit of the player's current building; the avatar must already be
    /// in the dictionary.
    /// </summary>
    public void MoveAvatarToPlayerLocation(Player player)
    {
      var building = _levelManager.BuildingManager.GetBuilding(player.CurrentLocation);
      _avatars[player.AvatarType].transform.position = building.Exit.transform.position;
    }

    /// <summary>
    /// Draws the ring in cyan and each node-to-exit link in magenta in the editor. Null nodes are
    /// skipped, and because last starts as the final node, the first line closes the ring.
    /// </summary>
    private void OnDrawGizmos()
    {
      Gizmos.color = Color.cyan;
      var last = Nodes[Nodes.Count - 1];
      for (var i = 0; i < Nodes.Count; i++)
      {
        var node = Nodes[i];
        if (!node) continue;
        Gizmos.DrawLine(node.transform.position, last.transform.position);
        last = node;
        if (!node.BuildingExit) continue;
        Gizmos.color = Color.magenta;
        Gizmos.DrawLine(node.transform.position, node.BuildingExit.transform.position);
        Gizmos.color = Color.cyan;
      }
    }
  }
}
