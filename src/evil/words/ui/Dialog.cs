/*
 * Base behaviour for pooled dialogs. Show marks the dialog open, lets a subclass prepare through
 * OnShowing, pops it in by scaling from zero and can show an overlay. Hide calls OnHiding, marks
 * it busy, raises OnClosed and releases the overlay; with the close animation on, it scales out,
 * then returns to the dialog manager's pool and is marked closed. While the state is BUSY, both
 * Show and Hide do nothing.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using evil.pushNotification;
using Random = UnityEngine.Random;

namespace evil.words.ui
{
	[RequireComponent(typeof(CanvasGroup))]
	public class Dialog : MonoBehaviour
	{
		public delegate void DialogEvent(Dialog dialog);

		public DialogId dialogId;

		public bool enableOverlay;
		protected Overlay _overlay;

		public static event DialogEvent OnClosed;

		public enum DialogState
		{
			OPEN = 0,
			CLOSED,
			BUSY
		}

		public CanvasGroup RenderCanvas;
		/// <summary>
		/// BUSY lasts from Hide until the close tween completes.
		/// </summary>
		protected DialogState CurrentState = DialogState.CLOSED;

		public Transform GetOverlay()
		{
			return _overlay.transform;
		}

		public void SetOverlay(Overlay overlay)
		{
			_overlay = overlay;
			UpdateOverlayTransform();
		}

		public void SetOverlay(Transform transform)
		{
			SetOverlay(transform.GetComponent<Overlay>());
		}

		private bool _enableOpenAnimation = true;

		public bool enableOpenAnimation
		{
			get { return _enableOpenAnimation; }
			set { _enableOpenAnimation = value; }
		}

		private bool _enableCloseAnimation = true;

		public bool enableCloseAnimation
		{
			get { return _enableCloseAnimation; }
			set { _enableCloseAnimation = value; }
		}

		public virtual void Awake()
		{
			RenderCanvas = GetComponent<CanvasGroup>();
		}

		public void Show(object userData)
		{
			if (CurrentState == DialogState.BUSY)
				return;

			CurrentState = DialogState.OPEN;
			OnShowing(userData);
			// Without the open animation, the GameObject is neither activated nor made visible
			// here.
			if (_enableOpenAnimation)
			{
				gameObject.SetActive(true);
				RenderCanvas.alpha = 1;
				// From() runs the tween from scale 0 up to the current scale, giving a 0.2 s
				// pop-in.
				transform.DOScale(0f, 0.2f).SetEase(Ease.OutBack).From();
			}

			if (enableOverlay)
			{
				_overlay.Show();
			}
		}

		public void Hide()
		{
			if (CurrentState == DialogState.BUSY)
				return;

			OnHiding();
			// OnHiding runs before the state turns BUSY.
			CurrentState = DialogState.BUSY;
			if (_enableCloseAnimation)
			{
				transform.DOScale(0f, 0.2f).SetEase(Ease.InBack).OnComplete(delegate
				{
					// Scale is reset after despawning, so a reused instance starts at full size.
					DialogManager.PrefabPool.Despawn(transform, DialogManager.PrefabPool.transform);
					transform.localScale = Vector3.one;
					CurrentState = DialogState.CLOSED;
				});
			}

			// OnClosed fires at once, before the close tween finishes.
			if (OnClosed != null)
			{
				OnClosed(this);
			}

			// The overlay is hidden and released on every Hide, so SetOverlay must be called again
			// before the next Show with enableOverlay set.
			_overlay.Hide();
			_overlay = null;
		}

		public virtual bool OnBack()
		{
			Hide();
			return true;
		}

		protected virtual void OnShowing(object userData)
		{
		}

		protected virtual void OnHiding()
		{
		}

		private IEnumerator Fade(CanvasGroup group, float targetValue, float duration, Action callback)
		{
			float startingValue = group.alpha;
			float count = 0.0f;

			while (count < 1f)
			{
				count += Time.deltaTime / duration;
				group.alpha = Mathf.Lerp(startingValue, targetValue, count);
				yield return null;
			}

			if (callback != null)
				callback();
		}

		private void UpdateOverlayTransform()
		{
			var overlayTransform = _overlay.transform;
			var selfTransform = transform;

			if (selfTransform.parent != null)
			{
				if (overlayTransform.parent != selfTransform.parent)
					overlayTransform.SetParent(selfTransform.parent, false);
				else
					overlayTransform.SetSiblingIndex(selfTransform.parent.childCount - 1);
				// Taking the dialog's sibling index puts the overlay directly before the dialog,
				// so the UI draws it underneath.
				overlayTransform.SetSiblingIndex(selfTransform.GetSiblingIndex());
			}
			else
			{
				// A dialog without a parent gets its overlay placed under the dialog manager
				// instead.
				if (overlayTransform.parent != DialogManager.Instance.transform)
					overlayTransform.SetParent(DialogManager.Instance.transform, false);
			}

			overlayTransform.transform.localPosition = Vector3.zero;
		}
	}
}
