/*
 * Shows an animated hand that guides the player to place letter tiles in the order an FTUELesson
 * gives, either by tapping or by dragging. StartLesson resets the lesson and runs the DoTileLesson
 * coroutine. That coroutine listens to tile and game events and, when the player has been idle or
 * has had two tiles sent back, shows the hand with a ghost tile over the target tile. The
 * animation loops until the step changes. OnPhraseUpdated advances the step or presses misplaced
 * tiles. At the end the guide raises OnLessonGuideFinished and destroys itself, and Cleanup
 * returns the pooled hand and ghost tile.
 */
using DG.Tweening;
using DG.Tweening.Core;
using evil.words.ui;
using surfing.framework.input;
using surfing.framework.util;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace evil.words {
    public class FTUELessonGuide : MonoBehaviour {
		public event System.Action<FTUELessonGuide> OnLessonGuideFinished;
        /// <summary>
        /// Seconds without a drop or drop-zone toggle before the hint is shown again.
        /// </summary>
        private static float ActionWaitDuration = 3.0f;

        private bool IsDragging = false;
        private float lastActivityTime = -1.0f;

        public Transform ParentCanvas;
        public Transform SkellyHandAsset;
        public Transform GhostTileAsset;

        private FTUELesson Lesson;
        /// <summary>
        /// Tiles sent back since the last hint cycle; two or more show the hint without waiting for
        /// the idle time, and it is reset each time a hint cycle ends.
        /// </summary>
        private int sendBackCount = 0;
        /// <summary>
        /// Keeps StopLesson from raising the finish event twice and lets tween callbacks return
        /// early once the guide is stopping.
        /// </summary>
        private bool stopped = false;

        /// <summary>
        /// Invisible copy of the target tile parented under the drop zone, so the layout gives the
        /// position the hand and ghost tile move toward.
        /// </summary>
        private Transform hiddenPlaceholderTile;
        private Transform skellyHand;
        private Transform ghostTileTransform;

        public void StartLesson(bool useTaps, FTUELesson lesson) {
            stopped = false;
            Lesson = lesson;
            Lesson.StepIndex = 0;
            TransitionManager.OnLoadScene += OnLoadScene;
            StartCoroutine(DoTileLesson(useTaps));
        }

        /// <summary>
        /// Raises the finish event only on the first call, then halts the coroutine, releases
        /// spawned objects and removes the component, which in turn runs OnDisable and OnDestroy.
        /// </summary>
        public void StopLesson() {
            if(!stopped) {
                stopped = true;
                if(OnLessonGuideFinished != null) {
                    OnLessonGuideFinished(this);
                }
            }
            StopAllCoroutines();
            Cleanup();
            Destroy(this);
        }

        private void OnDestroy() {
            Cleanup();
            UnsetDelegates();
            TransitionManager.OnLoadScene -= OnLoadScene;
        }

        /// <summary>
        /// Disabling releases objects and unsubscribes just like destruction; repeating this is
        /// harmless, because removing a handler that is not attached does nothing and Cleanup
        /// null-checks each object.
        /// </summary>
        private void OnDisable() {
            OnDestroy();
        }

        private void OnLoadScene() {
            TransitionManager.OnLoadScene -= OnLoadScene;
            StopLesson();
        }

        /// <summary>
        /// Example: a drop at 10s keeps the hint hidden until Time.time passes 13s, unless two
        /// tiles were sent back; while a tile is being dragged, it stays hidden either way.
        /// </summary>
        private bool ShouldShowLesson() {
            return (Time.time - lastActivityTime > ActionWaitDuration ||
                sendBackCount >= 2) &&
                IsDragging == false;
        }

        private void SetDelegates() {
            LetterTile.OnLetterGrabbed += OnLetterGrabbed;
            LetterTile.OnLetterDropped += OnLetterDropped;
            GameManager.OnBeforeMoveTile += OnBeforeMoveTile;
            DropZone.OnPhraseUpdated += OnPhraseUpdated;
            GameManager.OnToggleDropZone += OnToggleDropZone;
        }

        private void UnsetDelegates() {
            LetterTile.OnLetterGrabbed -= OnLetterGrabbed;
            LetterTile.OnLetterDropped -= OnLetterDropped;
            GameManager.OnBeforeMoveTile -= OnBeforeMoveTile;
            DropZone.OnPhraseUpdated -= OnPhraseUpdated;
            GameManager.OnToggleDropZone -= OnToggleDropZone;
        }

        private void OnLetterGrabbed(LetterTile tile) {
            IsDragging = true;
        }

        private void OnLetterDropped(LetterTile tile) {
            IsDragging = false;
            lastActivityTime = Time.time;
        }

        private void OnToggleDropZone() {
            lastActivityTime = Time.time;
        }

        /// <summary>
        /// Removes the placeholder at once rather than at the end of the frame, before the game
        /// moves a tile.
        /// </summary>
        private void OnBeforeMoveTile() {
            if(hiddenPlaceholderTile != null) {
                DestroyImmediate(hiddenPlaceholderTile.gameObject);
                hiddenPlaceholderTile = null;
            }
        }

        /// <summary>
        /// Example with order C, A, T at step 0: a C tile in the current drop zone advances to step
        /// 1 and is locked; a C tile elsewhere, or an A tile with a DropParent, gets the synthetic
        /// press below.
        /// </summary>
        private void OnPhraseUpdated(DropZone dropZone, LetterTile tile) {
            var tiles = Lesson.CurrentDropZone.Tiles;
            bool shouldSendBack = false;
            if(tile.Text.Equals(Lesson.CurrentStep)) {
                if(tiles.Contains(tile)) {
                    Lesson.StepIndex++;
                    tile.TouchEnabled = false;
                } else if(tile.DropParent != null) {
                    shouldSendBack = true;
                }
            } else if(tile.DropParent != null) {
                shouldSendBack = true;
            }
            if(shouldSendBack) {
                // A pointer down followed by a pointer up on the tile is the same input as a tap,
                // and each one counts toward showing the hint early.
                var pointerData = new PointerEventData(EventSystem.current);
                ExecuteEvents.Execute(tile.gameObject, pointerData, ExecuteEvents.pointerDownHandler);
                ExecuteEvents.Execute(tile.gameObject, pointerData, ExecuteEvents.pointerUpHandler);
                sendBackCount++;
            }
        }

        private System.Collections.IEnumerator DoTileLesson(bool useTaps) {
            Transform tilePrefab = GameManager.LetterTilePrefab;
            SetDelegates();
            lastActivityTime = Time.time;
            Lesson.StepIndex = 0;
            sendBackCount = 0;
            SVGImporter.SVGImage skellyImage = null;
            GhostTile ghostTile = null;
            // While the hint should stay hidden, Cleanup runs every frame, so the hand is spawned
            // again when the next cycle begins.
            while(Lesson != null && !Lesson.AllStepsComplete()) {
                if(!ShouldShowLesson()) {
                    Cleanup();
                    yield return null;
                    continue;
                }
                string step = Lesson.CurrentStep;
                LetterTile[] correctTiles = LetterGrid.FindTilesWithValue(step);
                // The first tile whose text matches the current step is the one the hand points
                // at.
                LetterTile t = correctTiles[0];
                if(skellyHand == null) {
                    skellyHand = GameManager.PrefabPool.Spawn(SkellyHandAsset, ParentCanvas);
                    skellyImage = skellyHand.GetComponentInChildren<SVGImporter.SVGImage>();
                }
                skellyHand.position = t.transform.position;
                // The lambdas read fields through guide and return early if the lesson was stopped
                // while the hand was appearing.
                var guide = this;
                // After the hand has grown in, the callback spawns a ghost tile as the hand's
                // first child, so it draws behind the hand, with the target's width and at full
                // transparency.
                yield return SkellyHandAppears(skellyHand,
                    () => {
                        if(guide.stopped) { return; }
                        guide.ghostTileTransform = GameManager.PrefabPool.Spawn(GhostTileAsset);
                        guide.ghostTileTransform.SetParent(guide.skellyHand, false);
                        guide.ghostTileTransform.SetAsFirstSibling();
                        guide.ghostTileTransform.localPosition = Vector3.zero;
                        ghostTile = guide.ghostTileTransform.GetComponent<GhostTile>();
                        ghostTile.SetTileWidth(t.NumTiles);
                        ghostTile.RenderGroup.DOFade(0.0f, 0.0f);
                    });
                var dz = Lesson.CurrentDropZone;
                hiddenPlaceholderTile = GameObject.Instantiate(tilePrefab);
                hiddenPlaceholderTile.position = Vector3.zero;
                hiddenPlaceholderTile.SetParent(dz.transform, false);
                var lt = hiddenPlaceholderTile.GetComponentInChildren<LetterTile>();
                lt.Text = t.Text;
                lt.TouchEnabled = false;
                lt.CanvasGroup.alpha = 0.0f;
                // Forces a layout pass so the placeholder's position is final before the tweens
                // read it.
                Canvas.ForceUpdateCanvases();
                var seq = DOTween.Sequence();
                seq.SetId(this);
                // Tap mode: the hand presses in place while the ghost flies to the placeholder.
                // Drag mode: the hand fades in, carries its child ghost tile to the placeholder
                // over 1.5s, fades out, and repeats.
                if(useTaps) {
                    CreateSkellyHandClickSequence(
                        skellyHand, 
                        seq, 
                        delegate(Sequence sequence) {
                            if(guide.stopped) { return; }
                            sequence.Insert(0.25f, ghostTile.RenderGroup.DOFade(1.0f, 0.1f));
                            sequence.Insert(0.25f, ghostTileTransform.DOMove(hiddenPlaceholderTile.position, 0.5f, false));
                        });
                } else {
                    seq.Append(DOTween.ToAlpha(
						() => skellyImage.color,
						x => skellyImage.color = x,
						1.0f, 
						0.3f));
                    seq.Insert(0.0f, ghostTile.RenderGroup.DOFade(1.0f, 0.1f));
                    seq.Append(skellyHand.DOMove(hiddenPlaceholderTile.position, 1.5f));
                    seq.Append(DOTween.ToAlpha(
						() => skellyImage.color,
						x => skellyImage.color = x,
						0.0f, 
						0.3f));
                    seq.SetLoops(-1);
                }
                // In tap mode each loop is 0.75s of press and flight, then a 1s pause, then this
                // 0.3s ghost fade, 2.05s in all.
                seq.Append(ghostTile.RenderGroup.DOFade(0.0f, 0.3f));
                // The sequence loops forever, so this wait ends when the step changes, the lesson
                // completes, or the player drags or becomes active again.
                while(seq.IsPlaying() && ShouldShowLesson()) {
                    if(Lesson.AllStepsComplete() || step != Lesson.CurrentStep) {
                        break;
                    }
                    yield return null;
                }
                sendBackCount = 0;
                seq.Kill();
                yield return null;
            }
            // Reached once every step is complete; the finish event is raised here without
            // checking stopped.
            Cleanup();
            UnsetDelegates();
            if(OnLessonGuideFinished != null) {
                OnLessonGuideFinished(this);
            }
            Destroy(this);
        }

        /// <summary>
        /// Hides the hand instantly, plays a sparkle, and fades the hand in over 0.3s while it
        /// scales from 0.75 to 1 over 0.4s. The coroutine waits only for the scale tween, which
        /// kills itself if the guide is stopped.
        /// </summary>
        private System.Collections.IEnumerator SkellyHandAppears(Transform skellyHand, System.Action onComplete) {
            SVGImporter.SVGImage skellyImage = skellyHand.GetComponentInChildren<SVGImporter.SVGImage>();
            skellyHand.gameObject.SetActive(true);
            skellyHand.localScale = Vector3.one * 0.75f;
			DOTween.ToAlpha(
            () => skellyImage.color, 
            x => skellyImage.color = x, 
            0.0f, 
            0.0f);
            EffectsManager.Instance.PlaySparkleEffect(skellyHand.position);
			DOTween.ToAlpha(
            () => skellyImage.color, 
            x => skellyImage.color = x, 
            1.0f, 
            0.3f);
			Tweener tween = skellyHand.DOScale(1.0f, 0.4f);
			yield return tween.SetEase(Ease.OutBack).OnComplete(delegate{
                EffectsManager.Instance.StopSparkleEffect();
                if(onComplete != null) {
                    onComplete();
                }
            }).OnUpdate(delegate{
                if(stopped) {
                    tween.Kill();
                }
            }).WaitForCompletion();
		}

        /// <summary>
        /// One press: the hand shrinks to 0.9 in 0.1s, onClickBegin adds tweens at 0.25s, the hand
        /// springs back at 0.25s, and a 1s pause is appended before the sequence loops forever.
        /// </summary>
        private void CreateSkellyHandClickSequence(Transform skellyHand, Sequence seq, System.Action<Sequence> onClickBegin) {
            seq.Append(skellyHand.DOScale(0.9f, 0.1f));
            if(onClickBegin != null) {
                onClickBegin(seq);
            } 
            seq.Insert(0.25f, skellyHand.DOScale(1.0f, 0.1f));
            seq.AppendInterval(1.0f);
            seq.SetLoops(-1);
        }

        /// <summary>
        /// Loops a press over the switch button until the second word's drop zone is current or the
        /// hint conditions no longer hold.
        /// </summary>
        private System.Collections.IEnumerator ShowSwitchButtonTap(Transform skellyHand) {
            skellyHand.position = GameManager.Instance.SwitchButton.transform.position;
            yield return SkellyHandAppears(skellyHand,null);
            var seq = DOTween.Sequence();
            seq.SetId(this);
            CreateSkellyHandClickSequence(skellyHand, seq, null);
            while(seq.IsPlaying() && ShouldShowLesson() && GameManager.Instance.CurrentDropZone != GameManager.Instance.SecondWordDropZone) {
                yield return null;
            }
            sendBackCount = 0;
            seq.Kill();
        }

        /// <summary>
        /// Kills every tween with this guide as its id, stops the sparkle, returns the hand and
        /// ghost tile to the pool and destroys the placeholder; objects already released are
        /// skipped.
        /// </summary>
        private void Cleanup() {
            DOTween.Kill(this);
            EffectsManager.Instance.StopSparkleEffect();
            if(ghostTileTransform != null) {
                GameManager.PrefabPool.Despawn(ghostTileTransform, GameManager.PrefabPool.transform);
                ghostTileTransform = null;
            }
            if(skellyHand != null) {
                skellyHand.DOKill();
                GameManager.PrefabPool.Despawn(skellyHand, GameManager.PrefabPool.transform);
                skellyHand = null;
            }
            if(hiddenPlaceholderTile != null) {
                Destroy(hiddenPlaceholderTile.gameObject);
                hiddenPlaceholderTile = null;
            }
        }
    }
}
