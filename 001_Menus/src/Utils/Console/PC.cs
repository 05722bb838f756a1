using System.Collections.Generic;
using UnityEngine;


namespace Utils.Console
{
    /// <summary>
    /// PorcelainConsole
    /// The console is for
    /// >everybody:
    /// >>dumping information in the PorcelainConsole utility
    /// </summary>
    public class PC
    {
        private static List<string> _lines = new List<string>(16);
        private static List<IPorcelainConsoleReceiver> _receivers = new List<IPorcelainConsoleReceiver>();

        public static void l(string log)
        {
            // Add to receivers -- console formatting is an interface concern 
            if (_receivers.Count == 0)
                return;

            _lines.Add(log);
            foreach (var r in _receivers)
            {
                r.PrintLine(log);
            }
        }

        public static void Dump()
        {
        }


        public static void AddReceiver(IPorcelainConsoleReceiver receiver)
        {
            _receivers.Add(receiver);
        }

        public static void RemoveReceiver(IPorcelainConsoleReceiver receiver)
        {
            _receivers.Remove(receiver);
        }

        public static void ClearReceivers()
        {
            _receivers.Clear();
        }
    }
}
