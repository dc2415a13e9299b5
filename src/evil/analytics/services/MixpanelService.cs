/*
 * Sends game events, timed events, identity, people properties and charges to Mixpanel through its
 * static API. Dictionary values become event properties, and purchases are rebuilt as a PURCHASE
 * event through RecordValue.
 */
using UnityEngine;
using mixpanel;
using System.Collections.Generic;

namespace evil.analytics.services
{
	public class MixpanelService : IAnalyticsService, IAnalyticsTimeService, IAnalyticsIdentityService, IAnalyticsTransactionService, IAnalyticsTrackService
	{
		
		#region IAnalyticsTransactionService implementation 

		public string currency { get;set; }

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

		#endregion IAnalyticsTransactionService implementation 

		public MixpanelService ()
		{

		}

		public void RecordEvent (EventType eventType)
		{
			Mixpanel.Track(eventType.ToString());
		}

		public void RecordValue (EventType eventType, object value)
		{
			string eventName = eventType.ToString();

			mixpanel.Value properties = new mixpanel.Value();

			if(value is Dictionary<string, object>)
			{
				Dictionary<string, object> d = (Dictionary<string, object>)value;
				foreach(KeyValuePair<string, object> pair in d)
				{
					// Strings and doubles keep their type; anything else, such as an int hint
					// count of 3 or a bool, is sent as its string, "3" or "True".
					if(pair.Value is string)
					{
						properties[pair.Key] = (string)pair.Value;
					}
					else if(pair.Value is double)
					{
						properties[pair.Key] = (double)pair.Value;
					}
					else
					{
						properties[pair.Key] = pair.Value.ToString();
					}
				}
			}
			else
			{
				// A non-dictionary value is stored under the fixed key "value".
				properties["value"] = value.ToString();
			}
			 
			Mixpanel.Track(eventName, properties);
		}

		public void RecordUserData(string property, double value)
		{
			// SetOnce writes the people property only when it has no value yet; UpdateUserProperty
			// uses Set to overwrite it.
			Mixpanel.people.SetOnce(property, value);
		}

		public void RecordUserData(string property, string value)
		{
			Mixpanel.people.SetOnce(property, value);
		}

		public void UpdateUserProperty(string property, double value)
		{
			Mixpanel.people.Set(property, value);
		}

		public void UpdateUserProperty(string property, string value)
		{
			Mixpanel.people.Set(property, value);
		}

		public void RecordTimedEvent (EventType eventType)
		{
			RecordTimedEvent(eventType, false);
		}

		public void RecordTimedEvent (EventType eventType, bool stopEvent)
		{
			if (stopEvent) {
				// Stopping clears the timer that StartTimedEvent started for the same event name.
				Mixpanel.ClearTimedEvent (eventType.ToString());
			} else {
				Mixpanel.StartTimedEvent (eventType.ToString());
			}
		}

		#region IAnalyticsIdentityService

		public void SetUserIdentity (string id)
		{	
			Mixpanel.Identify (id);
		}

		#endregion IAnalyticsIdentityService

		#region IAnalyticsTrackService
		public void TrackCharge (double amount)
		{
			Mixpanel.people.TrackCharge (amount);
		}

		public void Increment (string property, int value)
		{
			Mixpanel.people.Increment (property, value);
		}

		public void Increment (string property, double value)
		{
			Mixpanel.people.Increment (property, value);
		}

		public void Increment (string property, float value)
		{
			Mixpanel.people.Increment (property, value);
		}
		#endregion

		#region IAnalyticsTransactionService 
		public void RecordTransaction (string productId, decimal price, string transactionId, Dictionary<string, object> data)
		{
			Dictionary<string, object> eventData = new Dictionary <string, object>();
			// The key "product id" contains a space; a key in data equal to "product id" or
			// "price" makes Add throw.
			eventData.Add("product id", productId);
			// Cast to double so RecordValue keeps the price numeric; a decimal would fall through
			// to the string branch.
			eventData.Add("price", (double)price);
			foreach(KeyValuePair<string, object> pair in data)
			{
				eventData.Add(pair.Key, pair.Value);
			}

			// Routed as an ordinary tracked event, so the caller's data goes through the same type
			// conversion.
			RecordValue(EventType.PURCHASE, eventData);
		}


		#endregion

	}
}
