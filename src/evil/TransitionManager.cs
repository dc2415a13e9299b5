/*
 * Plays sound clips from a list and loads Unity scenes asynchronously, optionally behind a
 * full-screen color fade. SoundSequence picks a clip on each PlaySound call: a random one when
 * shuffling, otherwise the next one while the 0.8-second live window from StartSequence lasts, or
 * the first one outside it. TransitionManager is a persistent singleton, found or created on first
 * use, and its static load methods run coroutines on it. The fade path tints an overlay in, waits
 * for the load, tints it out and then runs an optional callback, with a flag and a back-button
 * handler held for the whole fade.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using System.Collections;

using DG.Tweening;
using evil.words.ui;

namespace evil {

	[System.Serializable]
	public class SoundSequence {
		public AudioClip[] SequenceClips;
		public bool IsLive;
		public bool Shuffle;
		public bool AllowOverlap = true;
		public System.Collections.IEnumerator sequenceEnumerator;

		private int currentClipIndex;
		private float finishTime = -1f;

		public SoundSequence() {}

		private static WaitForSeconds SequenceWaitSeconds = new WaitForSeconds(0.8f);
		/// <summary>
		/// With Shuffle off and the window live, each call advances one index and sticks at the
		/// last clip, so with three clips starting at index 0, successive calls give 1, 2, 2;
		/// outside the window index 0 is used.
		/// </summary>
		public AudioClip GetClip() {
			if(!Shuffle) {
				if(IsLive) {
					currentClipIndex++;
					currentClipIndex = Mathf.Clamp(currentClipIndex, 0, SequenceClips.Length - 1);
				} else {
					currentClipIndex = 0;
				}
			} else {
				// The integer Random.Range excludes its upper bound, so any index from 0 to Length
				// - 1 can come back.
				currentClipIndex = Random.Range(0, SequenceClips.Length);
			}
			return SequenceClips[currentClipIndex];
		}

		public void PlaySound(AudioSource audioSource) {
			// With overlap off, a call made before the previous clip's end time is dropped, not
			// queued; finishTime starts at -1, so the first call always plays.
			if(!AllowOverlap && Time.time < finishTime) return;
			AudioClip newClip = GetClip();
			finishTime = Time.time + newClip.length;
			audioSource.PlayOneShot(newClip);
		}

		/// <summary>
		/// Holds IsLive true for 0.8 seconds and then clears it, but only when a caller runs it as
		/// a coroutine; the WaitForSeconds is a shared static instance.
		/// </summary>
		public System.Collections.IEnumerator SequenceRoutine() {
			IsLive = true;
			yield return SequenceWaitSeconds;
			IsLive = false;
		}

		/// <summary>
		/// Keeps the enumerator in sequenceEnumerator so it can be referenced later; starting it is
		/// left to the caller.
		/// </summary>
		public System.Collections.IEnumerator StartSequence() {
			sequenceEnumerator = SequenceRoutine();
			return sequenceEnumerator;
		}
	}



	/// <summary>
	/// Transition manager. To be used during the fading between scenes
	/// </summary>
    [RequireComponent (typeof(Canvas))]
    [RequireComponent (typeof(CanvasScaler))]
    [RequireComponent (typeof(GraphicRaycaster))]
	public class TransitionManager : MonoBehaviour {
        public static event System.Action OnLoadScene;
        
		private static TransitionManager _instance = null;
		private static bool _isInTransition = false;

		/// <summary>
		/// Gets the instance, created if it doesn't exist.
		/// </summary>
		/// <value>The instance.</value>
		public static TransitionManager Instance {
			get {        
				// An instance already in a scene is reused; otherwise AddComponent also adds the
				// required Canvas, CanvasScaler and GraphicRaycaster. Either way DontDestroyOnLoad
				// keeps the object, and the coroutine running on it, alive across the scene swap.
				if(_instance == null) {
					TransitionManager existingInstance = FindObjectOfType<TransitionManager>();
					if(existingInstance == null) {
        				var go  = new GameObject();
						go.name = "TransitionManager";
						go.transform.SetParent(go.transform.root);
						DontDestroyOnLoad(go);
						_instance = go.AddComponent<TransitionManager>();
					}
					else {
						_instance = existingInstance;
						DontDestroyOnLoad(existingInstance.gameObject);
					}
				}
				
				return _instance;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is in transition.
		/// </summary>
		/// <value><c>true</c> if this instance is in transition; otherwise, <c>false</c>.</value>
		public static bool IsInTransition {
			// True from the start of DoFadeLoad until one frame after its callback; LoadScene
			// alone never sets it.
			get { return _isInTransition; }
		}

		public static void LoadSceneWithFade(string sceneName, Color fadeColor) {
			Instance.StartCoroutine(Instance.DoFadeLoad(sceneName, fadeColor));
		}

		public static void LoadSceneWithFade(string sceneName, Color fadeColor, System.Action callback) {
			Instance.StartCoroutine(Instance.DoFadeLoad(sceneName, fadeColor, callback));
		}

		public static void LoadSceneWithFade(string sceneName, Color fadeColor, SFXType onCompleteSound) {
			// The sound is wrapped in the callback so it plays only after the fade-out has
			// finished.
			Instance.StartCoroutine(Instance.DoFadeLoad(sceneName, fadeColor, () => {
				SoundManager.Instance.PlaySound(onCompleteSound);
			}));
		}

		public static void LoadScene(string sceneName) {
			Instance.StartCoroutine(Instance.DoAsyncLoad(sceneName));
		}

		#region Private Methods

		private IEnumerator DoFadeLoad(string sceneName, Color fadeColor, System.Action callback = null) {
			_isInTransition = true;
			// Back presses are swallowed for the whole fade; the handler is removed at the end of
			// the coroutine.
			DialogManager.OnBackButton += this.OnBackButton;

			Canvas canvas = this.gameObject.GetComponent<Canvas>();
			canvas.renderMode = RenderMode.ScreenSpaceOverlay;
			canvas.sortingOrder = 99;		// make sure the overlay is always above BG and UI
			
			RectTransform rt = (RectTransform) canvas.transform;
			rt.anchorMin = Vector2.zero;
			rt.anchorMax = Vector2.one;

			// A fresh overlay is made for each fade, starting fully transparent and stretched with
			// zero offsets to cover the canvas.
			GameObject img = new GameObject();
			img.transform.SetParent(canvas.transform);
			Image imageOverlay = img.AddComponent<Image>();
			imageOverlay.color = Color.clear;
			imageOverlay.rectTransform.anchorMin = Vector2.zero;
			imageOverlay.rectTransform.anchorMax = Vector2.one;
			imageOverlay.rectTransform.offsetMax = Vector2.zero;
			imageOverlay.rectTransform.offsetMin = Vector2.zero;
				
			float fadeDuration = 0.5f;

			// Fades in to fadeColor over 0.5 s, holds while the scene loads, and fades back to
			// clear over 0.5 s, so a fade adds 1 s to the load time.
			yield return imageOverlay.DOColor(fadeColor, fadeDuration).WaitForCompletion();
			yield return DoAsyncLoad(sceneName);

			yield return imageOverlay.DOColor(Color.clear, fadeDuration).WaitForCompletion();

			Destroy(img);

			if(callback != null) {
				callback();
			}
			
			// Waits one more frame after the callback before clearing the flag and the back-button
			// handler.
			yield return null;

			DialogManager.OnBackButton -= this.OnBackButton;
			_isInTransition = false;

		}
		
		private IEnumerator DoAsyncLoad(string sceneName) {
			// Raised on both the plain and the fade path, before loading begins.
			if(OnLoadScene != null) OnLoadScene();
			AsyncOperation asyncLoadedLevel = SceneManager.LoadSceneAsync(sceneName);
			asyncLoadedLevel.allowSceneActivation = false;

			// While activation is held back, Unity stops progress at 0.9, so this loop waits until
			// only activation remains.
			while(asyncLoadedLevel.progress < 0.9f) {
				yield return null;
			}
			
			asyncLoadedLevel.allowSceneActivation = true;

			while(!asyncLoadedLevel.isDone) {
				yield return null;
			}
		}

        private bool OnBackButton() {
            return true; // block old back button (that closes the app) when in transition
        }

		#endregion

	}
}
