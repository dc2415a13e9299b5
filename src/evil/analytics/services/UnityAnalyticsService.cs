/*
 * Forwards events and purchases to Unity Analytics as custom events and transactions.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;
using UnityEngine.Purchasing;

namespace evil.analytics.services
{
	public class UnityAnalyticsService : IAnalyticsService, IAnalyticsTransactionService
	{
		public UnityAnalyticsService()
		{
			// Currency starts empty so transactions have a string even before SetUserCurrency
			// runs.
			this.currency = string.Empty;
		}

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

		public void RecordEvent (EventType eventType)
		{
			// A plain event goes through RecordValue with null and becomes a custom event with an
			// empty dictionary.
			RecordValue(eventType, null);
		}

		public void RecordValue (EventType eventType, object value)
		{
			Dictionary<string, object> d = new Dictionary<string, object> ();
			if(value != null)
			{
				if(value is Dictionary<string, object>)
				{
					d = (Dictionary<string, object>)value;
				}
				else
				{
					// A single value is wrapped in a one-entry dictionary keyed by the event name.
					d.Add(eventType.ToString(), value);
				}
			}
			Analytics.CustomEvent(eventType.ToString(), d);
		}

		public void RecordTransaction (string productId, decimal price, string transactionId, Dictionary<string, object> data)
		{
			// Sends the decimal price with the currency last set through SetUserCurrency.
			Analytics.Transaction(productId, price, currency);
		}
	}
}
