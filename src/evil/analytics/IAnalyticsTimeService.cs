namespace evil.analytics {
	/** Enables the track event to be timed. */
	public interface IAnalyticsTimeService {
		/**
			Starts the timer to record an event
			*/
		void RecordTimedEvent(EventType eventType);

		/**
			Ends the timer for the event if stopEvent is true
			otherwise records the Event and then starts the timer again
		 */
		void RecordTimedEvent(EventType eventType, bool stopEvent);
	}
}
