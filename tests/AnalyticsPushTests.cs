/*
 * Checks that game events reach the Flurry, Mixpanel and Unity Analytics call logs, and that
 * push-permission answers drive OneSignal registration, saved player properties and hint rewards.
 * Most tests start a game through TestGame and drive it with text commands such as "tap" and
 * "notification". They then read the call logs and saved values. Two tests call FlurryService or
 * PushNotificationManager directly to pin their parameter and tag whitelists.
 */
using System.Collections.Generic;
using System.Linq;
using evil.analytics.services;
using evil.pushNotification;
using evil.words;
using evil.words.models;
using Host;
using KHD;
using Xunit;
using EventType = evil.analytics.EventType;

using static Tests.TestGame;

namespace Tests
{
    public class AnalyticsPushTests
    {
        /// <summary>
        /// Builds count entries named puzzle_id, p1, p2 and so on, with values 0 to count-1. For
        /// example, count 3 gives {puzzle_id=0, p1=1, p2=2}.
        /// </summary>
        static Dictionary<string, object> Parameters(int count)
        {
            return Enumerable.Range(0, count).ToDictionary(i => i == 0 ? "puzzle_id" : "p" + i, i => (object)i);
        }

        [Fact]
        public void AWinIsReportedAndAYesToThePushAskRegistersWithThreeHintsOnIOS()
        {
            var game = TestGame.StartAt(Pools.PushAskAfter, "IPhonePlayer");
            Assert.Contains("[Flurry] LogEventWithParameters FIRST_LAUNCH", game.Log());
            Assert.Contains("[Mixpanel] Track LOAD {hints_remaining=10}", game.Log());
            game.Win();
            Assert.Contains("[UnityAnalytics] CustomEvent PUZZLE_COMPLETE {puzzle_id=" + Pools.PushAskAfter, game.Log());

            // RightButton accepts the push ask. This saves acceptance and the player id, tags the
            // user id and, on iOS, adds 3 hints (10 to 13).
            game.Execute("tap RightButton");
            // Only the round's dialog manager answers the ask, not the lobby's that the load destroyed.
            Assert.Single(FlurryAnalytics.Calls, c => c.Contains("AUTO_DIALOG"));
            Assert.True(Saved<bool>(PlayerSaveProperty.accept_push));
            Assert.Equal(OneSignal.StandInPlayerId, Saved<string>(PlayerSaveProperty.push_notification_id));
            Assert.Equal(Saved<string>(PlayerSaveProperty.user_id), OneSignal.Tags["userid"]);
            Assert.Equal(13, HintManager.Instance.GetAvailableHints());

            // Opening a remote notification logs is_local=False and ends by clearing OneSignal
            // notifications.
            game.Execute("notification Hello");
            Assert.Contains("[Flurry] LogEventWithParameters NOTIFICATION_OPEN {is_local=False}", game.Log());
            Assert.Equal("[OneSignal] ClearOneSignalNotifications", OneSignal.Calls.Last());
        }

        [Fact]
        public void AYesToTheMapsAllCompletePushAskGrantsTheIOSRewardOnce()
        {
            // Starting on the last puzzle means Next brings the all-complete push ask instead of
            // another round.
            var game = TestGame.StartAt(p => p == LevelDataManager.Instance.Puzzles.Last(), "IPhonePlayer");
            game.Win();
            Assert.Contains(LocaleManager.GetLocalizedString(LocaleKeys.ALL_COMPLETE_ASK_PUSH), game.Execute("tap NextButton"));
            int hints = Hints();

            game.Execute("tap RightButton");
            Assert.Equal(hints + 3, Hints());
            Assert.Single(FlurryAnalytics.Calls, c => c.Contains("PUSH_PERMISSIONS_ACCEPTED {PUSH_PERMISSIONS_ACCEPTED=True}"));
        }

        [Fact]
        public void FlurryKeepsOnlyWhitelistedParametersFromTenOn()
        {
            // The whitelist applies only from ten parameters on. Nine parameters keep every entry,
            // while ten are cut to puzzle_id alone.
            var flurry = new FlurryService("ios", "android") { propertiesWhitelist = new List<string> { "puzzle_id" } };
            flurry.RecordValue(EventType.PUZZLE_COMPLETE, Parameters(9));
            Assert.EndsWith("{puzzle_id=0, p1=1, p2=2, p3=3, p4=4, p5=5, p6=6, p7=7, p8=8}", FlurryAnalytics.Calls.Last());
            flurry.RecordValue(EventType.PUZZLE_COMPLETE, Parameters(10));
            Assert.EndsWith("PUZZLE_COMPLETE {puzzle_id=0}", FlurryAnalytics.Calls.Last());
            // A single value is logged as one parameter named after the event.
            flurry.RecordValue(EventType.LOAD, 5);
            Assert.EndsWith("LOAD {LOAD=5}", FlurryAnalytics.Calls.Last());

            // Without a whitelist, all ten parameters pass.
            new FlurryService("ios", "android").RecordValue(EventType.PUZZLE_COMPLETE, Parameters(10));
            Assert.EndsWith("p9=9}", FlurryAnalytics.Calls.Last());
        }

        [Fact]
        public void PushTagsKeepOnlyWhitelistedKeysUnlessTheWhitelistIsEmpty()
        {
            TestGame.Start();
            var push = PushNotificationManager.Instance;
            push.SetTags(new Dictionary<string, string> { { "hints", "4" }, { "secret", "x" } });
            Assert.Equal("4", OneSignal.Tags["hints"]);
            Assert.False(OneSignal.Tags.ContainsKey("secret"));

            // An empty whitelist turns filtering off instead of blocking every tag.
            push.userTagWhitelist = new List<string>();
            push.SetTag("secret", "x");
            Assert.Equal("x", OneSignal.Tags["secret"]);
        }

        [Fact]
        public void TheFirstRegisterDeviceAsksTheSystemAndTheSecondPointsToTheSettings()
        {
            var game = TestGame.Start();
            game.Execute("tap Play");
            var push = PushNotificationManager.Instance;
            push.OnUserAllowPush(false);
            Assert.Contains("PUSH_PERMISSIONS_ACCEPTED {PUSH_PERMISSIONS_ACCEPTED=False}", game.Log());
            Assert.False(push.isRegistered);

            // The first call prompts the system and saves acceptance. Hints stay at 10 here,
            // unlike the iOS yes in the first test.
            push.RegisterDevice();
            Assert.True(Saved<bool>(PlayerSaveProperty.system_push_prompt));
            Assert.True(Saved<bool>(PlayerSaveProperty.accept_push));
            Assert.Equal(OneSignal.StandInPlayerId, Saved<string>(PlayerSaveProperty.push_notification_id));
            Assert.Contains("PUSH_PERMISSIONS_ACCEPTED {PUSH_PERMISSIONS_ACCEPTED=True}", game.Log());
            Assert.Equal(10, HintManager.Instance.GetAvailableHints());

            // After the system prompt, a second call does not register again. It opens the
            // settings dialog instead, and its LeftButton opens app-settings:.
            push.RegisterDevice();
            Assert.Contains(LocaleManager.GetLocalizedString(LocaleKeys.PUSH_SYSTEM_SETTINGS), game.Execute("wait 0.1"));
            Assert.Single(OneSignal.Calls, c => c.Contains("RegisterForPushNotifications"));
            game.Execute("tap LeftButton");
            Assert.Equal(new[] { "app-settings:" }, UnityEngine.Application.OpenedUrls);
        }
    }
}
