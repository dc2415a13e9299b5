/*
 * Hint button that shows itself at round start and hides itself on a win. During a round, a
 * coroutine counts interactable time and shakes the button every 45 seconds. Hint-count changes
 * update its label, FTUE events hide it and then fade it back in, and timed levels swap its
 * background colour.
 */
namespace evil.words
{
	using System.Collections;
	using UnityEngine;
	using UnityEngine.UI;
	using DG.Tweening;
	using TMPro;

	public class HintButton : MonoBehaviour 
	{
		/// <summary>
		/// Measured in seconds of Time.deltaTime, counted only while the button is interactable.
		/// </summary>
		public const float HintShakeTimer = 45;

		private float elapsedTime;
		private Tween hintButtonTween;
		private IEnumerator timerCoroutine;

		public SVGImporter.SVGImage BackgroundImage;

		private Button button;

		private static Color32 NeutralColor = new Color32(110, 238, 0, 255);
		private static Color32 TimerColor = new Color32(255, 236, 0, 255);

		public void StopShaking()
		{
			if(hintButtonTween != null)
			{
				hintButtonTween.Rewind(true);
			}
		}

		private void Awake()
		{		
			// Subscriptions are made in Awake and removed in OnDestroy, so the button keeps
			// receiving events while it is inactive between rounds.
			HintManager.OnHintsCountChanged += OnHintsCountChanged;
			FTUEManager.OnFTUEStarted += OnFTUEStarted;
			FTUEManager.OnFTUEFinished += OnFTUEFinished;
			GameManager.OnRoundStart += OnRoundStart;
			GameManager.OnWin += OnWinRound;
			TimedLevelManager.OnTimedLevelInit += OnTimedLevelInit;
			TimedLevelManager.OnTimedLevelComplete += OnTimedLevelComplete;

			button = GetComponent<Button>();
		}

		private void Start()
		{
			OnHintsCountChanged(HintManager.Instance.GetAvailableHints());
		}

		public void OnDestroy()
		{
			HintManager.OnHintsCountChanged -= OnHintsCountChanged;
			FTUEManager.OnFTUEStarted -= OnFTUEStarted;
			FTUEManager.OnFTUEFinished -= OnFTUEFinished;
			GameManager.OnRoundStart -= OnRoundStart;
			GameManager.OnWin -= OnWinRound;
			TimedLevelManager.OnTimedLevelInit -= OnTimedLevelInit;
			TimedLevelManager.OnTimedLevelComplete -= OnTimedLevelComplete;
		}


		private void OnRoundStart(object value)
		{
			gameObject.SetActive(true);

			// The enumerator is kept in timerCoroutine so StopTimer can stop it and
			// OnApplicationFocus can pause and resume it.
			StartCoroutine(timerCoroutine = ShakeHintButton());
		}

		private void OnWinRound(object value)
		{
			StopTimer();
			StopShaking();

			gameObject.SetActive(false);
		}

		
		private IEnumerator ShakeHintButton()
		{
			elapsedTime = 0;

			while (true)
			{
				// Example: if the button is non-interactable for 10 of the first 55 seconds, the
				// first shake happens at 55 seconds.
				if (button.interactable)
				{
					elapsedTime += Time.deltaTime;
				}
			
			    if (elapsedTime >= HintShakeTimer)
			    {
					// SetAutoKill(false) keeps the tween alive after it completes, so later shakes
					// Restart the same tween and StopShaking can Rewind it to the resting
					// position.
					if (hintButtonTween == null)
					{
				    	hintButtonTween = ((RectTransform)transform).DOShakeAnchorPos(2, 3, 10, 90).SetAutoKill(false);
					}
					else
					{
						hintButtonTween.Restart(true);
					}

					elapsedTime = 0;
			    }
					
			    yield return null;
			}
		}

		private void StopTimer()
		{
			if (timerCoroutine != null) 
			{
				StopCoroutine(timerCoroutine);
				timerCoroutine = null;
			}
		}

		private void PauseTimer()
		{
			StopCoroutine(timerCoroutine);
		}

		private void OnTimedLevelInit()
		{
			BackgroundImage.color = TimerColor;
		}

		private void OnTimedLevelComplete()
		{
			BackgroundImage.color = NeutralColor;
		}


		/// <summary>
		/// Losing focus stops the coroutine but keeps the enumerator. Regaining focus restarts that
		/// same enumerator, which resumes with the elapsed time it already had.
		/// </summary>
		private void OnApplicationFocus(bool focus)
		{
			if (timerCoroutine != null)
			{
				if (!focus)
				{
					PauseTimer();
				}
				else
				{
					StartCoroutine(timerCoroutine);
				}
			}
		}

		private void OnHintsCountChanged(int currentHints)
		{
			string hintText;
			if (currentHints > 0)
			{
				// Example: with 3 hints the label reads the localized GIVE_HINT text followed by "
				// (3)".
				hintText = string.Format("{0} ({1})", LocaleManager.GetLocalizedString(LocaleKeys.GIVE_HINT), currentHints);
			}
			else
			{
				hintText = LocaleManager.GetLocalizedString(LocaleKeys.GET_HINTS);
			}

			GetComponentInChildren<TextMeshProUGUI>(true).text = hintText;

			// This only turns interaction on. A count of zero leaves interactable unchanged while
			// the label shows GET_HINTS.
			if (currentHints != 0 && !button.interactable)
				button.interactable = true;
		}

		private void OnFTUEStarted()
		{
			CanvasGroup cg = GetComponent<CanvasGroup>();
			cg.DOKill();
			cg.alpha = 0;

			button.interactable = false;
		}

		/// <summary>
		/// After a one-second delay and a 0.3-second fade, interaction is re-enabled only once the
		/// fade completes.
		/// </summary>
		private void OnFTUEFinished()
		{
			CanvasGroup cg = GetComponent<CanvasGroup>();

			cg
				.DOFade(1, 0.3f)
				.SetDelay(1)
				.OnComplete(()=>
				{
					button.interactable = true;
				});
		}
	}
}
