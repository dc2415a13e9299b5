namespace evil.analytics {
	/// <summary>
	/// Service that enables Revenue and Increment property tracking events.
	/// </summary>
	public interface IAnalyticsTrackService {
		/**
		 Informs the system that has sufficient values to trigger a Revenue Recording Event on the associated service.
		 */
		void TrackCharge(double amount);
		/**
		 * Records an incremental property event.
		 */
		void Increment(string property, int value);
		/// <summary>
		/// These overloads let int, double and float values reach the same property without casts;
		/// the argument's static type picks the overload.
		/// </summary>
		void Increment(string property, double value);
		void Increment(string property, float value);
	}
}
