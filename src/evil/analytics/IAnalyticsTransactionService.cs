using System.Collections.Generic;

namespace evil.analytics {
	/** The service used for recording Transactions */
	public interface IAnalyticsTransactionService {
		
		/// <summary>
		/// This property can be read and written; the price passed to RecordTransaction is a
		/// decimal, which keeps currency amounts exact.
		/// </summary>
		string currency {
			get;
			set;
		}
		/**
	 		Records the occurrence of a payment transaction event.
		 */
		void RecordTransaction(string productId, decimal price, string transactionId, Dictionary<string, object> userData);
	}
}
