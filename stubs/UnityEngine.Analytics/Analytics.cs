// Stand-in for UnityEngine.Analytics (Unity Analytics): each custom event is appended as a line to analytics.log under
// Application.persistentDataPath (NTTR_DATA) instead of being sent.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Append($"Analytics\tcustom event\t{customEventName}\t{JsonConvert.SerializeObject(eventData)}");
            return AnalyticsResult.Ok;
        }

        /// <summary>Stand-in only: appends a line to analytics.log (GoogleAnalyticsV4 writes there too).</summary>
        internal static void Append(string line)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.AppendAllText(Path.Combine(Application.persistentDataPath, "analytics.log"), line + "\n");
        }
    }
}
