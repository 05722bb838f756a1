// Stand-in for the Google Analytics V4 plug-in's GoogleAnalyticsV4 component: each hit is appended as a line to
// analytics.log under Application.persistentDataPath (NTTR_DATA) instead of being sent.
using UnityEngine;
using static UnityEngine.Analytics.Analytics;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void LogScreen(string title)
    {
        Append($"GoogleAnalyticsV4\tscreen\t{title}");
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Append($"GoogleAnalyticsV4\tevent\t{eventCategory}\t{eventAction}\t{eventLabel}\t{value}");
    }
}
