/*
 * Serializable record of a player's progress and settings. The constructor fills defaults for a
 * new player, including a fresh GUID user id. The PlayerSaveProperty indexer reads and writes
 * whichever public field has the same name as the enum member, using reflection. After
 * deserialization, a callback replaces null values left by saves that lack some optional fields.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace evil.words.models
{
    [Serializable()]
    public class PlayerSaveData
    {
        public const string SAVE_DATA_FILE_NAME = "player_data.ew";
        public string player_name;
        public string file_name;
        public string user_id;
        public DateTime first_launch;
        public int session_count;
        public DateTime last_launch;
        public int puzzles_completed;
        public int current_level;
        public string current_level_id;
        /// <summary>
        /// OptionalField lets the serialization formatters accept saved data without this field.
        /// When it is absent, it keeps its default (null, false or 0) unless TestDefaults replaces
        /// it.
        /// </summary>
        [OptionalField()]
        public string previous_level_id;
        public int bucket;
        public int hints;
        public int hint_index;
        public int hints_used_total;
        [OptionalField()]
        public bool accept_push;
        [OptionalField()]
        public List<int> viewed_autodialogs;
        [OptionalField()]
        public string timed_rhyme_timer;
        [OptionalField()]
        public string first_app_version;
        [OptionalField()]
        public int tweets_for_hints;
        [OptionalField()]
        public bool allow_prod_analytics;
        [OptionalField()]
        public Worlds current_world;
        [OptionalField()]
        public bool is_evil_apples_installed;
        [OptionalField()]
        public bool zero_hints_tweet_offer;
        [OptionalField()]
        public bool system_push_prompt;
        [OptionalField()]
        public long last_daily_hints;
        [OptionalField()]
        public bool asked_daily_hints_push;
        [OptionalField()]
        public bool first_free_hint;
        [OptionalField()]
        public bool enable_sound;

        public bool ad_free;

        public string push_notification_id;

        /// <summary>
        /// bucketValue is stored unchanged. first_launch starts at DateTime.MinValue while
        /// last_launch is the current local time. hints starts at 10, enable_sound is true and
        /// every other flag is false.
        /// </summary>
        public PlayerSaveData (int bucketValue)
        {
            player_name = "new_user";
            file_name = SAVE_DATA_FILE_NAME;
            user_id = Guid.NewGuid ().ToString ();
            first_launch = DateTime.MinValue;
            first_app_version = CurrentBundleVersionHelper.FormattedVersion;
            session_count = 0;
            last_launch = DateTime.Now;
            puzzles_completed = 0;
            current_level = 0;
            current_level_id = string.Empty;
            previous_level_id = string.Empty;
            timed_rhyme_timer = string.Empty;
            tweets_for_hints = 0;
            last_daily_hints = 0;
            asked_daily_hints_push = false;
            first_free_hint = false;
            bucket = bucketValue;
            hints = 10;
            hint_index = 0;
            hints_used_total = 0;
            ad_free = false;            
            push_notification_id = string.Empty;
            accept_push = false;
            system_push_prompt = false;
            viewed_autodialogs = new List<int> ();
            is_evil_apples_installed = false;
            enable_sound = true;

            allow_prod_analytics = false;
        }

        public object this [PlayerSaveProperty prop] {
            get {

                // The lookup uses the enum member's text, so a PlayerSaveProperty member only
                // works if it exactly matches a public field name such as current_level. If no
                // field matches, get returns null.
                FieldInfo field = GetType ().GetField (prop.ToString ());

                if (field != null) {
                    return field.GetValue (this);
                }
                return null;
            }

            set {
                FieldInfo field = GetType ().GetField (prop.ToString ());

                // If no field matches, set does nothing. Otherwise value must be assignable to the
                // field's type, for example a boxed int for current_level.
                if (field != null) {
                    field.SetValue (this, value);
                }
            }  
        }

        /// <summary>
        /// Runs after deserialization. Only previous_level_id and viewed_autodialogs get non-null
        /// defaults here. Other absent reference fields, such as timed_rhyme_timer or
        /// first_app_version, stay null, and absent value-type fields are zero or false.
        /// </summary>
        [OnDeserialized]
        void TestDefaults (StreamingContext sc)
        {
            if(previous_level_id == null)
            {
                previous_level_id = string.Empty;
            }

            if(viewed_autodialogs == null)
            {
                viewed_autodialogs = new List<int>();
            }
        }
    }
}
