/*
 * Sends analytics events through the Analytics service and adds the signed-in user's id from
 * Session as the first property when one is set. The public Track overloads take zero to four
 * name/value pairs. DoTrackUserEvent prepends the id, converts the pairs to Tuple form and calls
 * the Analytics.Track overload that matches the count. Analytics and Session are fetched from the
 * dependency service on every event, so the id reflects whichever session is active at that
 * moment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Services;
namespace GALNONIX.Mobile.TorbeMex
{
    public class UserAnalytics
    {
        /// <summary>
        /// Resolves Analytics and Session; the parameterless constructor uses the platform wrapper.
        /// </summary>
        private readonly IDependencyService dependencyService;

        public UserAnalytics() : this(new DependencyServiceWrapper())
        {
        }

        public UserAnalytics(IDependencyService dependencyService)
        {
            this.dependencyService = dependencyService;
        }

        #region Track

        public virtual void Track(AnalyticsEvent @event)
        {
            // Passing null here supplies a null params array, which is why DoTrackUserEvent guards
            // properties with ?.
            DoTrackUserEvent(@event, null);
        }

        public virtual void Track(AnalyticsEvent @event, (string name, string value) property1)
        {
            DoTrackUserEvent(@event, property1);
        }

        public virtual void Track(AnalyticsEvent @event, (string name, string value) property1, (string name, string value) property2)
        {
            DoTrackUserEvent(@event, property1, property2);
        }

        public virtual void Track(AnalyticsEvent @event, (string name, string value) property1, (string name, string value) property2, (string name, string value) property3)
        {
            DoTrackUserEvent(@event, property1, property2, property3);
        }

        public virtual void Track(AnalyticsEvent @event, (string name, string value) property1, (string name, string value) property2, (string name, string value) property3, (string name, string value) property4)
        {
            DoTrackUserEvent(@event, property1, property2, property3, property4);
        }

        #endregion

        private void DoTrackUserEvent(AnalyticsEvent @event, params (string name, string value)[] properties)
        {
            var props = properties?.ToList() ?? new List<(string name, string value)>();

            // if we can get the user id, lets add it to the event properties
            if (TryGetUserId(out int? userId))
            {
                // The id goes first, so with four caller properties the list holds five and takes
                // the default branch below.
                List<(string name, string value)> userProps = new List<(string name, string value)>
                {
                    ("userId", userId.ToString()),
                };

                userProps.AddRange(props);
                props = userProps;
            }

            // convert to the ValueTuple to a Tuple (for interpating into the partially typed overload)
            var pTuples = props.Select(p => new Tuple<string, string>(p.name, p.value)).ToArray();

            Analytics analytics = dependencyService.Get<Analytics>();
            
            // The default branch forwards only the first five entries; through the public
            // overloads the list never exceeds five.
            switch (pTuples.Count())
            {
                case 0:
                    analytics.Track(@event);
                    break;

                case 1:
                    analytics.Track(@event, pTuples[0]);
                    break;

                case 2:
                    analytics.Track(@event, pTuples[0], pTuples[1]);
                    break;

                case 3:
                    analytics.Track(@event, pTuples[0], pTuples[1], pTuples[2]);
                    break;
                    
                case 4:
                    analytics.Track(@event, pTuples[0], pTuples[1], pTuples[2], pTuples[3]);
                    break;

                default:
                    analytics.Track(@event, pTuples[0], pTuples[1], pTuples[2], pTuples[3], pTuples[4]);
                    break;
            }
            
        }

        private bool TryGetUserId(out int? userId)
        {
            Session session = dependencyService.Get<Session>();

            // A missing session and a session with no signed-in user both leave userId null.
            if (session?.ActiveUserId == null)
            {
                userId = null;
                return false;
            }

            userId = session.ActiveUserId;
            return true;
        }
    }
}
