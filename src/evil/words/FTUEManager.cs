/*
 * Tracks progress through a puzzle's answer order and starts guided lessons for two specific
 * puzzle ids. On each round start, FTUEManager stops any running guide. If the round's puzzle id
 * matches and has an answer order, it builds an FTUELesson, works out where the first word ends,
 * and adds a new FTUELessonGuide to its own GameObject using drag or tap mode. OnFTUEStarted is
 * raised when a lesson starts, and OnFTUEFinished when the guide reports that it has finished.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace evil.words
{
    public class FTUELesson {
        public string[] AnswerOrder;
        private int _stepIndex = 0;
        /// <summary>
        /// First step index that belongs to the second word; left at 0, every step targets the
        /// second drop zone.
        /// </summary>
        public int SecondWordIndex = 0;
        /// <summary>
        /// Read from GameManager.Instance when the lesson is constructed, so that instance must
        /// already exist.
        /// </summary>
        public DropZone CurrentDropZone = GameManager.Instance.FirstWordDropZone;
        public FTUELesson(string[] answerOrder) {
            AnswerOrder = answerOrder;
        }
        /// <summary>
        /// Example with SecondWordIndex 3: setting 2 selects the first word's drop zone, and
        /// setting 3 selects the second's.
        /// </summary>
        public int StepIndex {
            get {
                return _stepIndex;
            }
            set {
                if(value < SecondWordIndex) {
                    CurrentDropZone = GameManager.Instance.FirstWordDropZone;
                } else {
                    CurrentDropZone = GameManager.Instance.SecondWordDropZone;
                }
                _stepIndex = value;
            }
        }
        public bool AllStepsComplete() {
            return _stepIndex >= AnswerOrder.Length;
        }
        /// <summary>
        /// Callers check AllStepsComplete first, since reading past the end of AnswerOrder throws.
        /// </summary>
        public string CurrentStep {
            get {
                return AnswerOrder[_stepIndex];
            }
        }
        public string PreviousStep {
            get {
                // Clamped so step 0 returns the first piece instead of index -1.
                int i = _stepIndex == 0 ? 0 : _stepIndex - 1;
                return AnswerOrder[i];
            }
        }
    }
    
	public class FTUEManager : MonoBehaviour
	{
        private Dictionary<string, Action<FTUELesson>> LevelLessons;
        [HideInInspector] public bool IsActivated = false;
        public static event Action OnFTUEStarted;
        public static event Action OnFTUEFinished;
        public Transform ParentCanvas;
        private FTUELessonGuide CurrentGuide;
        public Transform SkellyHandAsset;
        public Transform GhostTileAsset;
        private void Start() {
            LevelLessons = new Dictionary<string, Action<FTUELesson>>(){
                {"first-set-1", this.DoDragLesson},
                {"first-set-2", this.DoTapLesson}
            };
            GameManager.OnRoundStart += OnRoundStart;
        }
        private void OnDestroy() {
            GameManager.OnRoundStart -= OnRoundStart;
        }
        private void OnRoundStart(WordPuzzle currentPair) {
            if(CurrentGuide != null) {
                CurrentGuide.StopLesson();
                CurrentGuide = null;
            }
            foreach(var pair in LevelLessons) {
                if(pair.Key.Equals(currentPair.Id) && currentPair.AnswerOrder != null) {
                    string[] answerOrder = currentPair.AnswerOrder;
                    FTUELesson lesson = new FTUELesson(answerOrder);
                    // Example: pieces C, A, T, D, O, G with first answer CAT; after i = 2 the text
                    // is CAT, so the second word starts at step 3.
                    string cat = string.Empty;
                    for(int i = 0; i < answerOrder.Length; i++) {
                        cat += answerOrder[i];
                        if(cat.Equals(currentPair.Answers[0].text)) {
                            lesson.SecondWordIndex = i + 1;
                            break;
                        }
                    }
                    pair.Value(lesson);
                    if(OnFTUEStarted != null) {
                        OnFTUEStarted();
                    }
                    break;
                }
            }
        }
        private void DoDragLesson(FTUELesson lesson) {
            this.StartLesson(false, lesson);
        }
        private void DoTapLesson(FTUELesson lesson) {
            this.StartLesson(true, lesson);
        }
        /// <summary>
        /// Only one guide runs at a time; the new component shares this GameObject and gets the
        /// hand, ghost and canvas references before starting.
        /// </summary>
        private void StartLesson(bool useTaps, FTUELesson lesson) {
            if(CurrentGuide != null) {
                CurrentGuide.StopLesson();
                CurrentGuide = null;
            }
            CurrentGuide = this.gameObject.AddComponent<FTUELessonGuide>();
            CurrentGuide.ParentCanvas = this.ParentCanvas;
            CurrentGuide.SkellyHandAsset = this.SkellyHandAsset;
            CurrentGuide.GhostTileAsset = this.GhostTileAsset;
            CurrentGuide.OnLessonGuideFinished += OnLessonGuideFinished;
            CurrentGuide.StartLesson(useTaps, lesson);
        }
        /// <summary>
        /// Unsubscribes so a guide that reports twice, from StopLesson and again at completion,
        /// raises OnFTUEFinished only once.
        /// </summary>
        private void OnLessonGuideFinished(FTUELessonGuide guide) {
            guide.OnLessonGuideFinished -= OnLessonGuideFinished;
            if(OnFTUEFinished != null) {
                OnFTUEFinished();
            }
        }
	}
}
