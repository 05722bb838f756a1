/*
 * Declares an empty class with no members in the Events namespace.
 */
using Level;
using Players;
using Types;
using UnityEngine;
using Utils.Console;

namespace Events
{
    public class EventManagerOnline
    {
        
    }
}
