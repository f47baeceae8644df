// Stand-in for Unity Analytics (UnityEngine.Analytics), not the real service: CustomEvent records the event
// and its values, e.g. "analytics: win nameLvl=Level1".
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform
    }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName)
        {
            return CustomEvent(customEventName, null);
        }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var line = new StringBuilder("analytics: ").Append(customEventName);
            if (eventData != null)
                foreach (var pair in eventData)
                {
                    // Keys the game already ends with ':' ("part:") are printed as "part:1", others as "key=value".
                    line.Append(' ').Append(pair.Key);
                    if (!pair.Key.EndsWith(":")) line.Append('=');
                    line.Append(System.Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
                }
            Engine.Record(line.ToString());
            return AnalyticsResult.Ok;
        }
    }
}
