/*
 * Sets or deletes string key-value tags, either one at a time or in batches.
 */
using System.Collections.Generic;

namespace evil.pushNotification {
	public interface INotificationTag {
		void SetTag(string key, string value);
		void SetTags(Dictionary<string, string> tags);
		void DeleteTag(string key);
		void DeleteTags(List<string> keys);
	}
}
