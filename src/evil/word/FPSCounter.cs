using TMPro;
using UnityEngine;

namespace evil.word
{
	public class FPSCounter : MonoBehaviour
	{
		private const float UpdateInterval = 0.5f;

		private float accum; // FPS accumulated over the interval
		private int frames; // Frames drawn over the interval
		private float timeleft; // Left time for current interval

		private TextMeshProUGUI text;

		private void Start()
		{
			text = GetComponent<TextMeshProUGUI>();
		}

		/// <summary>
		/// The value shown is the mean of the per-frame rates, not frames divided by elapsed time;
		/// timeScale scales it, so it reads 0 when paused.
		/// </summary>
		private void Update()
		{
			timeleft -= Time.deltaTime;
			accum += Time.timeScale / Time.deltaTime;
			++frames;

			// Interval ended - update GUI text and start new interval
			if (timeleft <= 0.0)
			{
				// display two fractional digits (f2 format)
				text.text = (accum / frames).ToString("f2") + "fps";
				// timeleft starts at 0, so the first frame prints at once.
				timeleft = UpdateInterval;
				accum = 0.0f;
				frames = 0;
			}
		}
	}
}
