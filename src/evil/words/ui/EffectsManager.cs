/*
 * Singleton that owns one-shot visual effects: three confetti Spine animations, a hint-purchase
 * ray with text, and a sparkle particle system. Start hides the confetti and sets each one to hide
 * itself when Spine reports its track entry ended. PlayEffect and CloseEffect switch on EffectId
 * to show or hide a group. The hint-purchase effect runs a tween sequence that scales both parts
 * in, punches them, holds a second, scales them out and hides them when the sequence is killed.
 */
using System;
using DG.Tweening;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.Video;

namespace evil.words.ui
{
	public class EffectsManager : MonoBehaviour
	{
		public SkeletonAnimation VictoryConfettiLeft;
		public SkeletonAnimation VictoryConfettiRight;
		public SkeletonAnimation VictoryConfettiTop;

		public SkeletonAnimation HintsPurchaseRay;
		public TextMeshProUGUI HintsPurchaseText;

		public ParticleSystem SparklingEffect;

		private static EffectsManager _instance;

		public static EffectsManager Instance
		{
			get { return _instance; }
		}

		private void Awake()
		{
			// The first instance wins; a later one destroys its own GameObject, leaving Instance
			// pointing at the first.
			if (_instance == null)
			{
				_instance = this;
			}
			else
			{
				Destroy(gameObject);
			}
		}
		
		private void Start()
		{
			// Subscribing here, once, means repeated plays reuse the same End handler instead of
			// adding another each time.
			InitializeAnimation(VictoryConfettiLeft);
			InitializeAnimation(VictoryConfettiRight);
			InitializeAnimation(VictoryConfettiTop);

			HintsPurchaseRay.gameObject.SetActive(false);
			HintsPurchaseText.gameObject.SetActive(false);
		}

		public void PlayEffect(EffectId type)
		{
			switch (type)
			{
				case EffectId.VICTORY_CONFETTI:
					ShowAndPlayAnimation(VictoryConfettiLeft, false);
					ShowAndPlayAnimation(VictoryConfettiRight, false);
					ShowAndPlayAnimation(VictoryConfettiTop, false);
					break;
				case EffectId.HINTS_PURCHASE:
					PlayHintsPurchaseEffect();
					break;
				default:
					// Only the two listed ids are handled here; any other throws, whereas
					// CloseEffect does nothing for them.
					throw new Exception("No effect of that EffectId was found");
			}
		}

		public void CloseEffect(EffectId type)
		{
			switch (type)
			{
				case EffectId.VICTORY_CONFETTI:
					VictoryConfettiLeft.gameObject.SetActive(false);
					VictoryConfettiRight.gameObject.SetActive(false);
					VictoryConfettiTop.gameObject.SetActive(false);
					break;
				case EffectId.HINTS_PURCHASE:
					HintsPurchaseText.gameObject.SetActive(false);
					HintsPurchaseRay.gameObject.SetActive(false);
					break;
			}
		}

		public void PlaySparkleEffect(Vector3 position)
		{
			SparklingEffect.transform.position = position;
			SparklingEffect.gameObject.SetActive(true);
			SparklingEffect.Play();
		}
		
		public void PlaySparkleEffect()
		{
			// Replays the sparkle where it last was.
			PlaySparkleEffect(SparklingEffect.transform.position);
		}

		public void StopSparkleEffect()
		{
			if (SparklingEffect.gameObject.activeInHierarchy)
			{
				SparklingEffect.Stop();
			}
		}
		
		private void PlayHintsPurchaseEffect()
		{
			HintsPurchaseText.gameObject.SetActive(true);
			HintsPurchaseRay.gameObject.SetActive(true);
			// Loops the skeleton's first animation until the ray is hidden.
			HintsPurchaseRay.state.SetAnimation(0, HintsPurchaseRay.Skeleton.Data.Animations.Items[0], true);
			var seq = DOTween.Sequence();
			HintsPurchaseText.transform.localScale = Vector3.zero;
			seq.Append(HintsPurchaseText.transform.DOScale(1f, 0.1f));

			HintsPurchaseRay.transform.localScale = Vector3.zero;
			// Join runs the ray's growth alongside the text's; the ray ends at half scale. The
			// timeline is 0.1 s grow, 0.3 s punch, 1 s hold, 0.3 s shrink, 1.7 s in total.
			seq.Join(HintsPurchaseRay.transform.DOScale(0.5f, 0.1f));
			seq.Append(HintsPurchaseText.transform.DOPunchScale(Vector3.one, 0.3f, 3, 1f));
			seq.Join(HintsPurchaseRay.transform.DOPunchScale(Vector3.one, 0.3f, 3, 1f));
			seq.AppendInterval(1f);
			seq.Append(HintsPurchaseText.transform.DOScale(0f, 0.3f));
			seq.Join(HintsPurchaseRay.transform.DOScale(0f, 0.3f));
			// With DOTween's default auto-kill, the sequence is killed on completion, so both
			// parts are hidden after the shrink.
			seq.OnKill(() =>
			{
				CloseEffect(EffectId.HINTS_PURCHASE);	
			});
		}

		private static void ShowAndPlayAnimation(SkeletonAnimation anim, bool loop)
		{
			// The first entry in the skeleton's animation list is played, and the object is
			// activated after its track is set.
			anim.state.SetAnimation(0, anim.Skeleton.Data.Animations.Items[0], loop);
			anim.gameObject.SetActive(true);
		}

		private static void InitializeAnimation(SkeletonAnimation anim)
		{
			anim.gameObject.SetActive(false);

			anim.state.End += delegate(Spine.AnimationState state, int trackIndex)
			{
				HideOnEnd(anim);
			};
		}

		private static void HideOnEnd(SkeletonAnimation anim)
		{
			anim.gameObject.SetActive(false);
		}
	}
}
