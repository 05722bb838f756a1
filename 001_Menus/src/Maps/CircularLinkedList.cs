using System.Collections.Generic;

namespace Maps
{
  // The buildings on the map form a ring: walking past the last one leads to the first one again
  public static class CircularLinkedList
  {
    public static LinkedListNode<T> NextOrFirst<T>(LinkedListNode<T> node)
    {
      return node.Next ?? node.List.First;
    }

    public static LinkedListNode<T> PreviousOrLast<T>(LinkedListNode<T> node)
    {
      return node.Previous ?? node.List.Last;
    }
  }
}
