using Level;
using Panels;
using Players;
using Types;
using UnityEngine;
using Utils.Console;
using WeekEvents;

namespace Events
{
    public class EventManagerOnline
    {
        
    }
}
