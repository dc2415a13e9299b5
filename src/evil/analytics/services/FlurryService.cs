/*
 * Sends game events to Flurry. The constructor starts a session, and events and timed events are
 * logged under the event type's name. Dictionary values are flattened to string parameters and
 * filtered by an optional whitelist, and purchases go through the Android payment call.
 */
using UnityEngine;
using KHD;
using System.Collections.Generic;

namespace evil.analytics.services
{
	public class FlurryService : IAnalyticsService, IAnalyticsTimeService, IAnalyticsIdentityService, IAnalyticsTransactionService
	{
		private const int MAX_FLURRY_PARAMETERS = 10;
		public FlurryService(string iOSKey, string androidKey)
		{
			FlurryAnalytics.Instance.StartSession(iOSKey, androidKey, true);
		}
		
		/// <summary>
		/// Null until a list is assigned, and null means no filtering; the setter copies the items
		/// into its own list.
		/// </summary>
		private List<string> _propertiesWhitelist;
		public List<string> propertiesWhitelist{ 
			set{
				if(_propertiesWhitelist != null) 
				{
					_propertiesWhitelist.Clear();
				}
				else 
				{
					_propertiesWhitelist = new List<string> ();
				}
				_propertiesWhitelist.AddRange(value);
			}
		}
		
		public string currency{get;set;}
		
		public void RecordEvent (EventType eventType)
		{
			FlurryAnalytics.Instance.LogEvent(eventType.ToString());
		}
		
		public void RecordValue (EventType eventType, object value)
		{
			string eventName = eventType.ToString ();
			Dictionary<string, string> flurryParams = new Dictionary<string, string>();
			if(value is Dictionary<string, object>)
			{
				Dictionary<string, object> d = (Dictionary<string, object>)value;
				foreach(KeyValuePair<string, object> pair in d)
				{
					// A pair passes if there is no whitelist, its key is whitelisted, or the whole
					// dictionary has fewer than 10 entries. With a whitelist of ["a"], a 5-entry
					// dictionary sends all five, while a 12-entry one sends only "a".
					if(_propertiesWhitelist == null || _propertiesWhitelist.Contains(pair.Key) || d.Count < MAX_FLURRY_PARAMETERS)
					{
						flurryParams.Add(pair.Key, pair.Value.ToString());
					}
				}
			}
			else
			{
				// A plain value becomes one parameter keyed by the event name.
				flurryParams.Add (eventName, value.ToString());
			}
			FlurryAnalytics.Instance.LogEventWithParameters (eventName, flurryParams);
			flurryParams.Clear();
		}
		
		public void RecordTimedEvent (EventType eventType)
		{
			RecordTimedEvent(eventType, false);
		}
		
		public void RecordTimedEvent (EventType eventType, bool stopEvent)
		{
			string eventName = eventType.ToString ();
			if (stopEvent) {
				FlurryAnalytics.Instance.EndTimedEvent (eventName, null);
			} else {
				FlurryAnalytics.Instance.LogEvent (eventName, true);
			}
		}

		#region IAnalyticsIdentityService
		public void SetUserIdentity(string userid)
		{
			FlurryAnalytics.Instance.SetUserId(userid);
		}
		#endregion IAnalyticsIdentityService
		
		#region IAnalyticsTransactionService implementation
		
		public void RecordTransaction (string productId, decimal price, string transactionId, Dictionary<string, object> userData)
		{
			Dictionary<string, string> data = new Dictionary<string, string>();
			foreach(KeyValuePair<string, object> pair in userData)
			{
				data.Add(pair.Key, pair.Value.ToString());
			}
			
			// productId fills both name arguments, the quantity is fixed at 1 and the decimal
			// price is cast to double.
			FlurryAnalyticsAndroid.LogPayment(productId, productId, 1, (double)price, currency, transactionId, data);
		}
		
		#endregion IAnalyticsTransactionService implementation
	}
}
