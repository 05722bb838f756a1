/*
 * Plain data holder for one action: opcode, cash, time cost, success flag, event type and an extra
 * value.
 */
using GameSparks.RT;
using Types;

namespace Network
{
  public class NetworkAction
  {
     public OpCode OpCode;
     public int Cash;
     public int TimeCost;
     public bool Success;
     public GameEventType EventType;
     public int Extra;
  }
}
