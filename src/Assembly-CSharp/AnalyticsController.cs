/*
 * Sends a custom Unity Analytics event whose "categories" value is the categories joined with
 * commas. The given parameters are added after it, so a parameter named "categories" replaces that
 * value.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;

public static class AnalyticsController
{
	public static void Event(string eventName, string[] categories, Dictionary<string, string> parameters = null)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data["categories"] = string.Join(",", categories);
		if (parameters != null)
		{
			foreach (KeyValuePair<string, string> parameter in parameters)
			{
				data[parameter.Key] = parameter.Value;
			}
		}
		Analytics.CustomEvent(eventName, data);
	}
}
