/*
 * Grants one free hint per interval. A timestamp saved under last_daily_hints marks the last
 * grant, and a coroutine timer waits until that time plus the interval, then shows a claim alert.
 * Closing that alert adds the hint, saves a new timestamp, restarts the timer and may ask for push
 * permission. When the app loses focus or quits, the remaining time is scheduled as a local
 * notification on iOS or Android. On regaining focus, pending notifications and the iOS badge are
 * cleared. A counting-down timed level is paused while the alert is up and resumed after the
 * claim.
 */
using UnityEngine;
using System;
using System.Collections;
using SA.Common.Pattern;

using evil.pushNotification;
using evil.analytics;
using evil.words.models;
using evil.words.ui;

namespace evil.words
{

    public class DailyHintManager : MonoBehaviour
    {

        /// <summary>
        /// Number of hints added each time the daily alert is claimed.
        /// </summary>
        const int DailyHintsAmount = 1; // +1 daily Hint

        /// <summary>
        /// Interval length in hours. It is not saved by this class, so it starts at 24 each time
        /// the component is created.
        /// </summary>
        private float _dailyHintsIntervalHours = 24f;
        private static DailyHintManager _instance;
        public static DailyHintManager Instance { get { return _instance; } }
        Coroutine timerCoroutine;

        public float DailyHintsIntervalHours
        {
            get { return _dailyHintsIntervalHours; }
            // Changing the interval also resets the last-grant timestamp to now and restarts the
            // timer, so the new interval counts from the change. For example, setting 0.5 shows
            // the alert 1800 seconds later.
            set
            {
                _dailyHintsIntervalHours = value;
                PlayerSaveManager.Instance.DoSaveData(PlayerSaveProperty.last_daily_hints, DateTime.Now.ToBinary());
                StartTimer(GetTotalSecondsToNextGiftTime());
            }
        }

        #region INIT

        /// <summary>
        /// The first instance becomes the singleton and subscribes to alert closes. Later copies
        /// destroy only this component, not their GameObject.
        /// </summary>
        void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
                SystemAlertScreen.OnSystemAlertClosed += OnSystemAlertClosed;
            }
            else
            {
                Destroy(this);
            }
        }

        void OnDestroy()
        {
            SystemAlertScreen.OnSystemAlertClosed -= OnSystemAlertClosed;
        }

        /// <summary>
        /// Runs as a coroutine. It waits for the splash page to close before starting the timer, so
        /// the first alert cannot appear under the splash.
        /// </summary>
        IEnumerator Start()
        {

            CheckForLaunchNotification();

            UM_NotificationController.Instance.CancelAllLocalNotifications();


            yield return new WaitWhile(()=> { return SplashPage.IsActive == true; });

            StartTimer(GetTotalSecondsToNextGiftTime());
        }
        #endregion

        #region CALCULATIONS

        /// <summary>
        /// Returns the seconds from now until the last grant plus the interval; the result is
        /// negative when the gift is overdue. A stored 0 is treated as no previous grant, so now is
        /// saved and the full interval is returned. Example: a last grant 20 hours ago with a
        /// 24-hour interval gives 4 hours, or 14400 seconds.
        /// </summary>
        float GetTotalSecondsToNextGiftTime()
        {

            long lastGiftLong = PlayerSaveManager.Instance.GetSaveProperty<long>(PlayerSaveProperty.last_daily_hints);
            DateTime now = DateTime.Now;
            if (lastGiftLong == 0)
            {
                PlayerSaveManager.Instance.DoSaveData(PlayerSaveProperty.last_daily_hints, now.ToBinary());
                lastGiftLong = now.ToBinary();
            }

            DateTime nextGiftTime = DateTime.FromBinary(lastGiftLong).AddHours(DailyHintsIntervalHours);
            TimeSpan difference = nextGiftTime.Subtract(now);
            return (float)difference.TotalSeconds;
        }

        #endregion

        #region CORE

        /// <summary>
        /// The alert only offers the hint; the hint is granted in OnSystemAlertClosed, which also
        /// resumes the timed level paused here.
        /// </summary>
        void OnGiftTime()
        {
            DialogManager.Instance.ShowDialog(LocaleKeys.DAILY_FREE_HINT_ARRIVE, LocaleKeys.__NONE, LocaleKeys.CLAIM_FREE_HINT, SystemAlertTag.DAILY_FREE_HINTS);

            if (TimedLevelManager.Instance != null && TimedLevelManager.Instance.IsCountingDown)
            {
                TimedLevelManager.Instance.Paused = true;
            }            

        }

        /// <summary>
        /// Stopping the previous timer keeps at most one Timer coroutine pending. Without it, the
        /// setter, Start and the claim handler could each leave a timer running and show duplicate
        /// alerts.
        /// </summary>
        void StartTimer(float seconds)
        {

            if (timerCoroutine != null)
            {
                StopCoroutine(timerCoroutine);
                timerCoroutine = null;
            }

            timerCoroutine = StartCoroutine(Timer(seconds));
        }

        /// <summary>
        /// A zero or negative duration (an overdue gift) skips the wait. Realtime seconds are used
        /// so Time.timeScale does not stretch the wait.
        /// </summary>
        IEnumerator Timer(float duration)
        {
            // Wait for our start delay
            if (duration > 0)
            {
                yield return new WaitForSecondsRealtime(duration);
            }

            //Wait if Transitioning            
            yield return new WaitWhile(()=> { return SplashPage.IsActive == true; });
            yield return new WaitWhile(() => { return TransitionManager.IsInTransition == true; });

            OnGiftTime();

        }

        #endregion

        #region NO TIMED LEVEL

        /// <summary>
        /// Claiming restarts a full-interval timer (24 hours gives 86400 seconds) rather than
        /// recomputing from the save. Answering the push question is saved whatever the answer, so
        /// AskPushPermission will not ask again. Alerts with any other tag are ignored.
        /// </summary>
        void OnSystemAlertClosed(SystemAlertTag alertTag, bool wasConfirmed, object userData)
        {
            if (alertTag == SystemAlertTag.DAILY_FREE_HINTS)
            {
                HintManager.AddHints(DailyHintsAmount, false, true);
                PlayerSaveManager.Instance.DoSaveData(PlayerSaveProperty.last_daily_hints, DateTime.Now.ToBinary());
                StartTimer((float)TimeSpan.FromHours(DailyHintsIntervalHours).TotalSeconds);

                // after a little delay, show a permission to send push notifications.
                StartCoroutine(AskPushPermission());
                if (TimedLevelManager.Instance != null && TimedLevelManager.Instance.IsCountingDown)
                {
                    TimedLevelManager.Instance.ResumeTimerWithDelay(2.5f);
                }
            }

            // user response from the push permission dialog
            else if (alertTag == SystemAlertTag.DAILY_HINTS_PUSH)
            {
                PlayerSaveManager.Instance.DoSaveData(PlayerSaveProperty.asked_daily_hints_push, true);
                PushNotificationManager.Instance.OnUserAllowPush(wasConfirmed);
            }
        }
        #endregion
        #region PUSH NOTIFICATIONS

        /// <summary>
        /// Losing focus schedules the next-gift notification. Regaining focus cancels all pending
        /// notifications and resets the iOS badge to 0.
        /// </summary>
        private void OnApplicationFocus(bool focus)
        {

            if (!focus)
            {   // The app is hidden, generate a push notification...
                CreateLocalNotification();
            }
            else
            {
                UM_NotificationController.Instance.CancelAllLocalNotifications(); // clean notifications pool

                IOSNativeUtility.SetApplicationBagesNumber(0);
            }

        }


        private void OnApplicationQuit()
        {
            CreateLocalNotification();
        }

        /// <summary>
        /// Nothing is scheduled when the controller is missing, push is not accepted, or the gift
        /// is already due. The pool is cleared first so repeated focus losses do not stack
        /// notifications. iOS gets an absolute fire date with badge 1. Android gets a delay cut to
        /// whole seconds, so 3600.9 becomes 3600.
        /// </summary>
        void CreateLocalNotification()
        {
            if(!UM_NotificationController.HasInstance) { return; }

            // check push permissions from the game and the OS native
            if (!PushNotificationManager.Instance.HasUserAcceptedPush()) { return; }

            UM_NotificationController.Instance.CancelAllLocalNotifications(); // clean notifications pool

            float totalSeconds = GetTotalSecondsToNextGiftTime();
            if (totalSeconds <= 0) { return; }

            if (EvilPlatform.isIOS)
            {
                ISN_LocalNotification notification = new ISN_LocalNotification(DateTime.Now.AddSeconds(totalSeconds),
                    LocaleManager.GetLocalizedString(LocaleKeys.DAILY_HINT_TITLE) + " " + LocaleManager.GetLocalizedString(LocaleKeys.FREE_HINT_NOTIF), true);
                notification.SetBadgesNumber(1);
                notification.Schedule();
            }
            else if (EvilPlatform.isAndroid)
            {
                AndroidNotificationBuilder notification = new AndroidNotificationBuilder(AndroidNotificationManager.Instance.GetNextId,
                    LocaleManager.GetLocalizedString(LocaleKeys.DAILY_HINT_TITLE),
                    LocaleManager.GetLocalizedString(LocaleKeys.FREE_HINT_NOTIF), (int)totalSeconds);
                AndroidNotificationManager.Instance.ScheduleLocalNotification(notification);
            }
        }

        /// <summary>
        /// Waits 2.5 seconds of scaled time, unlike Timer, then asks only if push is not accepted
        /// and the question was never answered.
        /// </summary>
        IEnumerator AskPushPermission()
        {
            yield return new WaitForSeconds(2.5f);

            if (!PushNotificationManager.Instance.HasUserAcceptedPush() && !PlayerSaveManager.Instance.GetSaveProperty<bool>(PlayerSaveProperty.asked_daily_hints_push))
                DialogManager.Instance.ShowDialog(LocaleKeys.DAILY_HINTS_ASK_PUSH, LocaleKeys.__NONE, LocaleKeys.NO_BUTTON, LocaleKeys.YES_BUTTON, SystemAlertTag.DAILY_HINTS_PUSH);
        }

        /// <summary>
        /// Only Android requests the id of the notification that launched the app; the iOS branch
        /// does nothing.
        /// </summary>
        void CheckForLaunchNotification()
        {
            if (EvilPlatform.isIOS)
            {
            }
            else if (EvilPlatform.isAndroid)
            {
                AndroidNotificationManager.Instance.OnNotificationIdLoaded += OnLocalNotificationIdLoaded;
                AndroidNotificationManager.Instance.LocadAppLaunchNotificationId();
            }
        }

        /// <summary>
        /// Unsubscribes on the first callback so it runs once. Any id other than -1 is reported to
        /// analytics as a launch from a notification.
        /// </summary>
        private void OnLocalNotificationIdLoaded(int notifId)
        {
            AndroidNotificationManager.Instance.OnNotificationIdLoaded -= OnLocalNotificationIdLoaded;
            Debug.Log("Launch notification id: " + notifId);
            if (notifId != -1)
            {
                PushNotificationManager.Instance.SendNotificationAnalytics(true);
            }
        }


        #endregion
    }
}
