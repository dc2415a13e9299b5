/*
 * Tracks the player's hint count and keeps a cached copy in step with the saved value. Every
 * change goes through PlayerSaveManager, which clamps at zero and writes the save file.
 * OnHintChanged then updates the cache, analytics and push tags, and raises OnHintsCountChanged.
 * Reaching zero logs an out-of-hints event and offers a one-time free hint, waiting for level data
 * first if it is not loaded yet. Extra hints come from sharing on Twitter or rating the app, 3
 * each, and depend on platform callbacks and system alert results, which are subscribed in Start
 * and removed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using evil.analytics;
using evil.pushNotification;
using evil.words.models;
using evil.words.ui;
using SA.Common.Models;
using UnityEngine;

namespace evil.words
{
    internal class HintManager : MonoBehaviour
    {
        /// <summary>
        /// Set by the first instance to wake, and later ones remove themselves, so static callers
        /// such as AddHints check it for null.
        /// </summary>
        public static HintManager Instance = null;
        
        /// <summary>
        /// Raised with the new count on every non-silent change.
        /// </summary>
        public static event Action<int> OnHintsCountChanged = null;
        public static event Action OnTweetedForHints = null;

        private int currentUsedHintCount = 0;
        private int currentAvailableHints = 0;
        /// <summary>
        /// True only between opening the store to rate and the next return from it, which stops the
        /// rating reward from being given twice.
        /// </summary>
        private bool waitingForRating = false;

        //Init Singleton/////////////////////////////////////////////////////////////////////////////////
        
        public void Awake()
        {            
            if (Instance == null)
            {
                Instance = this;

                // Read in Awake so the count is ready before any Start in the scene runs.
                currentAvailableHints = PlayerSaveManager.Instance.GetSaveProperty<int>(PlayerSaveProperty.hints);
            }
            else
            {
                // Only the component is destroyed; its GameObject remains.
                Destroy(this);
            }
        }

        public void Start()
        {
            AppstoreHandler.OnAppStoreClosed += OnAppStoreClosed;
            SystemAlertScreen.OnSystemAlertClosed += OnSystemAlertClosed;
            
            // Silent, so listeners are not told at startup, but a saved count of zero still runs
            // the out-of-hints path.
            OnHintChanged(currentAvailableHints, silent: true);
        }

        public void OnDestroy()
        {
            AppstoreHandler.OnAppStoreClosed -= OnAppStoreClosed;
            SystemAlertScreen.OnSystemAlertClosed -= OnSystemAlertClosed;
        }

        //Access Methods/////////////////////////////////////////////////////////////////////////////////

        public int GetAvailableHints()
        {
            return currentAvailableHints;
        }

        public void GiveHintsReward(int numHints)
        {
            AddHints(numHints, isReward: true);
        }
        
        /// <summary>
        /// Static so hints can be saved even when no HintManager exists; the cache is only updated
        /// through Instance. The badge uses REWARD mode when isReward is set, as from
        /// GiveHintsReward, and PURCHASE mode otherwise, which covers the tweet, rating and
        /// free-hint rewards.
        /// </summary>
        public static void AddHints(int numHints, bool isReward = false, bool playSound = true)
        {
            var savedValue = PlayerSaveManager.Instance.AddPropertyValue(PlayerSaveProperty.hints, numHints);

            if (Instance != null)
            {
                Instance.OnHintChanged(savedValue);
            }
            
            if (DialogManager.Instance != null)
            {
                if (isReward)
                {
                    DialogManager.Instance.ShowDialog(DialogId.BADGE, data: new BadgeData(BadgeScreen.ScreenMode.REWARD, LocaleKeys.YOU_EARNED, LocaleKeys.HINTS, numHints, playSound));
                }
                else
                {
                    DialogManager.Instance.ShowDialog(DialogId.BADGE, data: new BadgeData(BadgeScreen.ScreenMode.PURCHASE, LocaleKeys.YOU_GOT, LocaleKeys.HINTS, numHints, playSound));
                }
            }

            if (EffectsManager.Instance != null)
            {
                EffectsManager.Instance.PlaySparkleEffect();
            }
        }
        
        public void SubtractHints(int numHints)
        {
            // The save manager clamps at zero, so subtracting 5 from 2 stores and reports 0.
            var savedValue = PlayerSaveManager.Instance.SubtractPropertyValue(PlayerSaveProperty.hints, numHints);
            OnHintChanged(savedValue);
        }

        //TWITTER TO GET HINTS///////////////////////////////////////////////////////////////////////////////////////////

        public void TweetForHints(TweetForHintsContext context)
        {
            // The saved level is zero-based, so a saved 4 is shared as level 5.
            var currentLevelNumber = PlayerSaveManager.Instance.GetSaveProperty<int>(PlayerSaveProperty.current_level) + 1;
            string message = string.Format(LocaleManager.GetLocalizedString(LocaleKeys.TWITTER_SHARE), currentLevelNumber);
            
            // Result handlers are attached before sharing so the result is not missed. On any
            // other platform no handler is attached, so no reward follows.
            if (EvilPlatform.isIOS)
            {
                IOSSocialManager.OnTwitterPostResult += OnIOSTweetResult;
            }
            else if (EvilPlatform.isAndroid)
            {
                AndroidSocialGate.OnShareIntentCallback += OnAndroidTweetResult;
            }

            UM_ShareUtility.TwitterShare(message);

            var savedLevelId = PlayerSaveManager.Instance.GetSaveProperty<string>(PlayerSaveProperty.current_level_id);
            var savedPuzzle = LevelDataManager.Instance.GetPuzzle(savedLevelId);
            
            var analyticsParams = new Dictionary<string, object>
            {
                {"puzzle_id", savedPuzzle.Id},
                {"question", savedPuzzle.Question.text},
                {"answer", savedPuzzle.Answer},
                {"hints_remaining", Instance.GetAvailableHints()},
                {"Share Location", (context == TweetForHintsContext.HintMint) ? "Hint Mint" : "Out of Hints"}
            };
            AnalyticsManager.Instance.SendEvent(evil.analytics.EventType.SHARE, analyticsParams);
        }

        private void OnIOSTweetResult(Result result)
        {
            // Detached on the first result, so each share is rewarded at most once.
            IOSSocialManager.OnTwitterPostResult -= OnIOSTweetResult;
            
            if (result.IsSucceeded)
            {
                GiveTwitterSharingReward();
            }
        }

        private void OnAndroidTweetResult(bool posted, string package)
        {
            AndroidSocialGate.OnShareIntentCallback -= OnAndroidTweetResult;
            
            if (posted)
            {
                GiveTwitterSharingReward();
            }
        }

        private void GiveTwitterSharingReward()
        {
            // A fixed reward of 3 hints. OnTweetedForHints is raised afterwards, so its listeners
            // already see the new count.
            AddHints(3);

            if (OnTweetedForHints != null)
            {
                OnTweetedForHints();   
            }
        }
        
        /// <summary>
        /// Routes the results of the hint-related system alerts; other tags are ignored.
        /// </summary>
        private void OnSystemAlertClosed(SystemAlertTag alertTag, bool wasConfirmed, System.Object userData)
        {
            if (alertTag.Equals(SystemAlertTag.HINTS_FOR_REVIEW))
            {
                OnWillRateForHints(wasConfirmed);
            }
            else if (alertTag.Equals(SystemAlertTag.TWEET_FOR_HINTS))
            {
                if (wasConfirmed)
                {
                    // Subscribed before tweeting so the offer is marked as used only after a
                    // successful share; a cancelled share leaves the offer open.
                    OnTweetedForHints += OnFinishTweetForHints;
                    TweetForHints(TweetForHintsContext.OutOfHints);
                }
                else
                {
                    // Declining also marks the offer as used.
                    PlayerSaveManager.Instance.DoSaveData(PlayerSaveProperty.zero_hints_tweet_offer, true);
                }
                
            }
            else if (alertTag.Equals(SystemAlertTag.FIRST_FREE_HINT))
            {
                // The claim dialog opened by GiveFirstFreeHintIfAvailable ends here. This is where
                // the hint is actually given and the flag saved, so the hint is not offered again.
                AddHints(1);
                PlayerSaveManager.Instance.DoSaveData(PlayerSaveProperty.first_free_hint, true);
                
                //resume timer after a delay
                if (TimedLevelManager.Instance != null && TimedLevelManager.Instance.IsCountingDown)
                {
                    // The timer was paused when the offer dialog opened; this undoes that pause.
                    TimedLevelManager.Instance.ResumeTimerWithDelay(3.5f);
                }
            }
        }

        private void OnFinishTweetForHints()
        {
            // Removes itself so later tweets do not save the flag again.
            OnTweetedForHints -= OnFinishTweetForHints;
            PlayerSaveManager.Instance.DoSaveData(PlayerSaveProperty.zero_hints_tweet_offer, true);
        }

        //RATE APP FOR HINTS/////////////////////////////////////////////////////////////////

        public void OnAppStoreClosed()
        {
            // The flag is cleared before rewarding, so a second close event or an Android focus
            // regain cannot add hints again. Any return from the store counts, because the store
            // result is not checked here.
            if (waitingForRating)
            {
                waitingForRating = false;
                AddHints(3);
                Debug.Log("added one hint");
            }
        }

        /// <summary>
        /// On Android the return from the store is detected by the app regaining focus, which calls
        /// the same handler.
        /// </summary>
        private void OnApplicationFocus(bool hasFocus)
        {
            //Check If user return to app if they choose to rate (for Android)
            if (EvilPlatform.isAndroid && waitingForRating == true && hasFocus == true)
            {
                OnAppStoreClosed();
            }
        }

        public void OnWillRateForHints(bool willRate)
        {
            string appleID  = "YOUR_APPLE_APP_ID";
            string androidID = "YOUR_ANDROID_PACKAGE_ID";

            if (willRate)
            {
                // In the editor the flag is never set, so no reward follows.
                if (!Application.isEditor)
                {
                    // Set before opening the store so that OnAppStoreClosed or a focus change can
                    // pay out on return.
                    waitingForRating = true;
                    if (EvilPlatform.isIOS)
                    {
                        AppstoreHandler.Instance.openAppInStore(appleID);
                    }
                    else if (EvilPlatform.isAndroid)
                    {
                        AppstoreHandler.Instance.openAppInStore(androidID);
                    }
                }
                else
                {
                    Debug.Log("No App Store in Editor");
                }

            }
        }

        public void DeleteHints()
        {
            // Subtracting the whole count leaves zero, which runs the out-of-hints path.
            SubtractHints(currentAvailableHints);
        }
        
        //PRIVATE METHODS/////////////////////////////////////////////////////////////
        
        private void OnHintChanged(int value, bool silent = false)
        {
            // silent only suppresses OnHintsCountChanged; analytics, push tags and the zero check
            // always run.
            currentAvailableHints = value;

            if (currentAvailableHints == 0)
            {
                // Out-of-hints reporting needs puzzle data. If it is not loaded yet, OnOutOfHints
                // runs once OnLevelDataLoaded fires and then detaches itself.
                if (LevelDataManager.Instance.IsLoaded)
                {
                    OnOutOfHints();
                }
                else
                {
                    LevelDataManager.OnLevelDataLoaded += OnOutOfHints;
                }

            }

            AnalyticsManager.Instance.UpdateUserData("hints", currentAvailableHints);
            PushNotificationManager.Instance.SetTag("hints", currentAvailableHints.ToString());

            if (!silent)
            {
                OnHintsCountChanged?.Invoke(currentAvailableHints);
            }
        }

        /// <summary>
        /// Returns true if the first free hint is still unclaimed, after pausing a running timer
        /// and showing the claim dialog. The hint itself is granted in OnSystemAlertClosed, so the
        /// offer repeats until it is claimed.
        /// </summary>
        public bool GiveFirstFreeHintIfAvailable()
        {
            var hintFreeEligible = !PlayerSaveManager.Instance.GetSaveProperty<bool>(PlayerSaveProperty.first_free_hint);
            if (hintFreeEligible)
            {
                //pause timer if it's counting down
                if (TimedLevelManager.Instance != null && TimedLevelManager.Instance.IsCountingDown)
                {
                    TimedLevelManager.Instance.Paused = true;
                }
                
                DialogManager.Instance.ShowDialog(LocaleKeys.FIRST_FREE_HINT_MESSAGE, LocaleKeys.__NONE, LocaleKeys.CLAIM_FREE_HINT, SystemAlertTag.FIRST_FREE_HINT);
            }

            return hintFreeEligible;
        }

        private void OnOutOfHints()
        {
            // Detaches in case it was called from OnLevelDataLoaded; this does nothing when it was
            // not subscribed.
            LevelDataManager.OnLevelDataLoaded -= OnOutOfHints;
            
            var index = LevelDataManager.Instance.GetPuzzleIndex(PlayerSaveManager.Instance.GetSaveProperty<string>(PlayerSaveProperty.current_level_id));
            // -1 means the saved level id is not in the puzzle list. The event is then skipped,
            // but the free-hint offer still runs.
            if (index != -1)
            {
                Dictionary<string, object> analyticsParams = new Dictionary<string, object>();
                var puzzle = LevelDataManager.Instance.Puzzles[index];
                analyticsParams.Add("puzzle_id", puzzle.Id);
                analyticsParams.Add("question", puzzle.Question.text);
                analyticsParams.Add("answer", puzzle.Answer);
                int hintsUsed = PlayerSaveManager.Instance.GetSaveProperty<int>(PlayerSaveProperty.hints_used_total);
                analyticsParams.Add("hints_used_lifetime", hintsUsed);
                AnalyticsManager.Instance.SendEvent(evil.analytics.EventType.OUT_OF_HINTS, analyticsParams);
            }
            
            GiveFirstFreeHintIfAvailable();
        }
    }
}
