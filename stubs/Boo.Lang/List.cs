// Stand-in for Boo.Lang.List<T> (Unity's old Boo runtime): a plain list, as the game reads it (Count, indexer).
namespace Boo.Lang
{
    public class List<T> : System.Collections.Generic.List<T>
    {
    }
}
