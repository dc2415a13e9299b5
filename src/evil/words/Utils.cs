using System.Collections.Generic;
using UnityEngine;
using evil.words.models;

namespace evil.words
{
	/// <summary>
	/// Shared coroutine waits, cached so that yielding them does not allocate every time, and
	/// save-data checks.
	/// </summary>
	public static class Utils
	{
		private static Dictionary<float, WaitForSeconds> waitsForSeconds = new Dictionary<float, WaitForSeconds>();
		private static WaitForEndOfFrame waitForEndFrame = new WaitForEndOfFrame();

		public static WaitForEndOfFrame WaitForEndFrame
		{
			get { return waitForEndFrame; }
		}

		/// <summary>
		/// One WaitForSeconds per duration, made on first use and reused after that.
		/// </summary>
		public static WaitForSeconds GetWaitForSeconds(float seconds)
		{
			WaitForSeconds wait;
			if (!waitsForSeconds.TryGetValue(seconds, out wait))
			{
				wait = new WaitForSeconds(seconds);
				waitsForSeconds.Add(seconds, wait);
			}
			return wait;
		}

		/// <summary>
		/// True when levelId is the puzzle the player is on, as saved in current_level_id.
		/// </summary>
		public static bool IsCurrentLevel(string levelId)
		{
			return levelId == PlayerSaveManager.Instance.GetSaveProperty<string>(PlayerSaveProperty.current_level_id);
		}
	}
}
