/*
 * Sends a named event with up to five string pairs to App Center Analytics. Every Track overload
 * packs its pairs into an array and calls TrackEvent, which builds a dictionary from them, turns
 * the enum value into a spaced event name and makes the App Center call. The overload with no
 * pairs passes a null array, so App Center gets a null dictionary rather than an empty one. All
 * Track overloads are virtual, so a subclass can replace them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALNONIX.Mobile.Shared.Helpers;
using Microsoft.AppCenter.Analytics;

namespace GALNONIX.Mobile.Shared
{
	public class Analytics
	{
		public virtual void Track(AnalyticsEvent @event)
		{
			// Passing null to the params parameter hands TrackEvent a null array, not an empty
			// one.
			TrackEvent(@event, null);
		}

        public virtual void Track(AnalyticsEvent @event, Tuple<string, string> property1)
        {
            TrackEvent(@event, new[] { property1 });
        }

        public virtual void Track(AnalyticsEvent @event, Tuple<string, string> property1, Tuple<string, string> property2)
        {
            TrackEvent(@event, new [] { property1, property2 });
        }

		public virtual void Track(AnalyticsEvent @event, Tuple<string, string> property1, Tuple<string, string> property2, Tuple<string, string> property3)
		{
			TrackEvent(@event, new [] { property1, property2, property3 });
		}

		public virtual void Track(AnalyticsEvent @event, Tuple<string, string> property1, Tuple<string, string> property2, Tuple<string, string> property3, Tuple<string, string> property4)
		{
			TrackEvent(@event, new [] { property1, property2, property3, property4 });
		}

		public virtual void Track(AnalyticsEvent @event, Tuple<string, string> property1, Tuple<string, string> property2, Tuple<string, string> property3, Tuple<string, string> property4, Tuple<string, string> property5)
		{
			TrackEvent(@event, new [] { property1, property2, property3, property4, property5 });
		}

		void TrackEvent(AnalyticsEvent @event, params Tuple<string, string>[] properties)
		{
			List<string> propertyStrings = properties?.Select(t => t.Item1 + ":" + t.Item2).ToList() ?? new List<string>();

            if (!propertyStrings.Any())
            {
                string propertiesString = string.Empty;
            }
            else
            {
                string propertiesString = " with properties " + string.Join(", ", propertyStrings);
            }

            Action<string> logTiming = action => {};

			logTiming("Start");
            
            Dictionary<string, string> dictionary = null;

		    if (properties != null)
		    {
		        // Keys and values longer than 64 characters are cut to their first 64, so a
		        // 100-character value keeps characters 0 to 63; a null value stays null.
		        Func<string, string> trimToMaxPropertyValueLength = str => str?.Substring(0, Math.Min(str.Length, 64));

                dictionary = new Dictionary<string, string>();

		        foreach (var tuple in properties)
		        {
		            // Null pairs and pairs with a null key are dropped, and when a key repeats,
		            // the first pair wins.
		            if (tuple?.Item1 != null && !dictionary.ContainsKey(tuple.Item1))
		            {
		                string key = trimToMaxPropertyValueLength(tuple.Item1);
		                string value = trimToMaxPropertyValueLength(tuple.Item2);

		                dictionary.Add(key, value);
		            }
		        }
		    }

		    // The enum member's name goes through SplitCamelCase to become the event name.
		    string eventName = @event.ToString().SplitCamelCase();

            Microsoft.AppCenter.Analytics.Analytics.TrackEvent(eventName, dictionary);

			logTiming("Finish");
		}
	}
}
