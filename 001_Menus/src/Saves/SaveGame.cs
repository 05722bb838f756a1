/*
 * A class with no state, whose only constructor does nothing.
 */
using UnityEngine;

namespace Saves
{
    public class SaveGame
    {   
        public SaveGame() { }
    }
}
