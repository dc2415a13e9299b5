using System;
using System.Collections;
using UnityEngine;
using TMPro;
using evil.words.ui;

namespace evil.words
{
	/// <summary>
	/// Runs the clock of a timed puzzle: the intro screen, then OnTimedLevelInit and a countdown in
	/// the screen's content, shown where the header was. The clock counts in game time, ticks each
	/// second and plays the fail sound when it reaches zero; the round itself goes on.
	/// </summary>
	public class TimedLevelManager : MonoBehaviour
	{
		public static event Action OnTimedLevelInit;
		public static event Action OnTimedLevelComplete;

		private static TimedLevelManager _instance;

		public static TimedLevelManager Instance
		{
			get { return _instance; }
		}

		public TimedPuzzleScreen TimedScreen;
		public TextMeshProUGUI TimerText;
		public GradientSkyboxFader SkyboxFader;

		/// <summary>
		/// Seconds left on the clock.
		/// </summary>
		public float currentTime { get; private set; }

		/// <summary>
		/// True from the end of the intro until the clock stops, also while it is paused.
		/// </summary>
		public bool IsCountingDown { get; private set; }

		public bool Paused { get; set; }

		private bool isTimedLevel;

		private void Awake()
		{
			if (_instance == null)
				_instance = this;
			else
				Destroy(this);
		}

		private void OnDestroy()
		{
			if (_instance == this)
				_instance = null;
		}

		public void SetupTimedElements(int duration)
		{
			isTimedLevel = true;
			IsCountingDown = false;
			Paused = false;
			currentTime = duration;
			ShowTime();

			DialogManager.Instance.CloseAllDialogs();
			TimedScreen.PlayIntro(OnIntroComplete);
		}

		private void OnIntroComplete()
		{
			// The level may have been left while the intro played.
			if (!isTimedLevel)
				return;

			IsCountingDown = true;

			if (OnTimedLevelInit != null)
				OnTimedLevelInit();

			// After OnTimedLevelInit, which stops the skybox's other fades.
			SkyboxFader.StartTimerFade(currentTime);
		}

		private void Update()
		{
			if (!IsCountingDown || Paused)
				return;

			int secondsBefore = Mathf.CeilToInt(currentTime);
			currentTime = Mathf.Max(0f, currentTime - Time.deltaTime);
			int secondsLeft = Mathf.CeilToInt(currentTime);

			if (secondsLeft == secondsBefore)
				return;

			ShowTime();
			if (secondsLeft > 0)
			{
				SoundManager.Instance.PlaySound(SFXType.CLOCK_TICK);
			}
			else
			{
				IsCountingDown = false;
				SoundManager.Instance.PlaySound(SFXType.CLOCK_FAIL);
			}
		}

		/// <summary>
		/// Stops the clock where it is; currentTime keeps the time that was left.
		/// </summary>
		public void StopTimer()
		{
			IsCountingDown = false;
		}

		public void ResumeTimerWithDelay(float delay)
		{
			StartCoroutine(ResumeAfter(delay));
		}

		private IEnumerator ResumeAfter(float delay)
		{
			yield return Utils.GetWaitForSeconds(delay);
			Paused = false;
		}

		/// <summary>
		/// Ends a timed level: the outro clears the screen and OnTimedLevelComplete puts the
		/// colours back. Does nothing after an untimed round.
		/// </summary>
		public void ResetElements()
		{
			if (!isTimedLevel)
				return;

			isTimedLevel = false;
			IsCountingDown = false;
			Paused = false;
			// Once the outro has cleared the screen, the cover is hidden until the next intro.
			TimedScreen.PlayOutro(() => TimedScreen.RenderGroup.alpha = 0);

			if (OnTimedLevelComplete != null)
				OnTimedLevelComplete();
		}

		/// <summary>
		/// Leaves a timed level early, e.g. when another level is picked.
		/// </summary>
		public void Exit()
		{
			StopAllCoroutines();
			ResetElements();
		}

		private void ShowTime()
		{
			int seconds = Mathf.CeilToInt(currentTime);
			TimerText.text = string.Format("{0}:{1:00}", seconds / 60, seconds % 60);
		}
	}
}
