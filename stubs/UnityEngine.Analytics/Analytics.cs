// Stand-in for UnityEngine.Analytics.Analytics (Unity Analytics service): custom events are printed.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics {
    public enum AnalyticsResult {
        Ok = 0
    }

    public static class Analytics {
        /// <summary>
        /// Only logs and returns Ok, whereas Unity sends the event and can report failures.
        /// </summary>
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) {
            string data = eventData == null ? "" : string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value).ToArray());
            Debug.Log("Analytics event " + customEventName + " {" + data + "}");
            return AnalyticsResult.Ok;
        }
    }
}
