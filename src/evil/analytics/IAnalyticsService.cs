using System.Collections.Generic;

namespace evil.analytics {
	/// <summary>
	/// Records analytics events and corresponding user property values.
	/// </summary>
	public interface IAnalyticsService {
		/**
		<summary>Records the occurrence of an event.</summary>
		<param name="eventType">The type of event that has occurred.</param>
	 	*/
		void RecordEvent(EventType eventType);
		/**
			<summary>Records the occurrence of an event with an associated value.</summary>
			<param name="eventType">The type of event that has occurred.</param>
			<param name="value">An associated value for the event. May be a string, NSDictionary, NSArray or NSNumber value.</param>
		 */
		void RecordValue(EventType eventType, object value);

		/// <summary>
		/// This property is setter-only, so the whitelist cannot be read back; callers must keep
		/// their own list if they need it later.
		/// </summary>
		List<string> propertiesWhitelist {
			set;
		}
	}
}
