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
            string line = $"Analytics\tcustom event\t{customEventName}\t{JsonConvert.SerializeObject(eventData)}";
            Directory.CreateDirectory(Application.persistentDataPath);
            File.AppendAllText(Path.Combine(Application.persistentDataPath, "analytics.log"), line + "\n");
            return AnalyticsResult.Ok;
        }
    }
}
