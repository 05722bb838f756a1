/*
 * First-in, first-out buffer of realtime packets; GetNext dequeues the oldest and throws when
 * empty, so check HasActions before calling it.
 */
using System.Collections.Generic;
using GameSparks.RT;

namespace Network
{
  public class NetworkActionQueue
  {
    private readonly Queue<RTPacket> _actions = new Queue<RTPacket>();
    
    public void Add(RTPacket action)
    {
      _actions.Enqueue(action);
    }
    
    public RTPacket GetNext()
    {
      return _actions.Dequeue();
    }
    
    public bool HasActions()
    {
      return _actions.Count > 0;
    }
  }
}
