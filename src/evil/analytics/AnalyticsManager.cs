/*
 * Keeps one persistent analytics hub that passes each game event to whichever analytics services
 * the inspector flags enable. Awake claims the static Instance, builds the service list in Init
 * and then pushes user properties. Later calls loop over that list and give each request only to
 * services that implement the matching interface. User property calls go to the Mixpanel service
 * alone, and the feedback handler reuses the shared eventData dictionary. Init must run before any
 * send method, because they all iterate Services.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using evil.words;
using evil.words.models;
using evil.words.ui;

namespace evil.analytics
{
	public class AnalyticsManager : MonoBehaviour
	{
		private const string MixpanelProductionToken = "YOUR_MIXPANEL_PRODUCTION_TOKEN";
		private const string MixpanelDebugToken = "YOUR_MIXPANEL_DEBUG_TOKEN";
		/// <summary>
		/// Set in the first Awake; later copies destroy themselves, so every static caller reaches
		/// the first instance.
		/// </summary>
		public static AnalyticsManager Instance = null;

		private List<IAnalyticsService> Services;
		
		/// <summary>
		/// When true, Init leaves Services empty and skips the user info, so every send becomes a
		/// loop over nothing.
		/// </summary>
		private bool swallowEvents = false;
		
		public bool useUnity = false;
		public bool useFlurry = false;
		public bool useMixpanel = false;
		public string flurryAndroidKey = string.Empty;
		public string flurryIOSKey = string.Empty;

		evil.analytics.services.MixpanelService mixpanelService = null;

		[SerializeField]
		private List<string> _flurryWhitelist;
		public List<string> flurryWhitelist
		{
			get
			{
				return _flurryWhitelist;
			}
			set 
			{
				// Setting this after Init pushes the new list to every live Flurry service. Before
				// Init, Services is null and only the field changes; Init reads it when it builds
				// the Flurry service.
				_flurryWhitelist = value;
				if (Services != null) 
				{
					Services.ForEach (service => {
						if (service is evil.analytics.services.FlurryService) {
							service.propertiesWhitelist = _flurryWhitelist;
						}
					});
				}
			}
		}

		public void Awake () 
		{
			if(Instance == null)
			{
				// Instance is set before Init because SendUserInfos calls back through
				// AnalyticsManager.Instance.
				Instance = this;
				DontDestroyOnLoad (gameObject);
				eventData = new Dictionary <string, object>();
				Init();
			}
			else 
			{
                Destroy (gameObject);    
            }
        }
        
        private void Init () 
        {
			Services = new List<IAnalyticsService>();
			if (swallowEvents)
				return;
			
			if (useUnity)
				Services.Add (new evil.analytics.services.UnityAnalyticsService());
			if (useFlurry) 
			{
				evil.analytics.services.FlurryService fLogger = new evil.analytics.services.FlurryService(flurryIOSKey, flurryAndroidKey);
				Services.Add (fLogger);
				// An empty whitelist is not passed on, so the Flurry service keeps a null list and
				// forwards every parameter.
				if(_flurryWhitelist.Count > 0)
				{
					fLogger.propertiesWhitelist = _flurryWhitelist;
				}
			}
			if (useMixpanel) 
			{
				mixpanel.Mixpanel mixpanelComponent = gameObject.GetComponent<mixpanel.Mixpanel>();
				bool useProdKeyOnMixpanel = false;
				// The Mixpanel component must sit on this same GameObject; it is enabled here and
				// given a token chosen below.
				mixpanelComponent.enabled = true;
				mixpanelService = new evil.analytics.services.MixpanelService ();
				Services.Add (mixpanelService);
				// The production token is used only when the saved allow_prod_analytics flag is
				// true and useProdKeyOnMixpanel is false. Otherwise the debug token is set and the
				// saved flag is written back as false.
				if(PlayerSaveManager.Instance.GetSaveProperty<bool>(PlayerSaveProperty.allow_prod_analytics) && !useProdKeyOnMixpanel)
				{
					mixpanelComponent.token = mixpanelComponent.debugToken = MixpanelProductionToken;
				}
				else
				{
					mixpanelComponent.token = mixpanelComponent.debugToken = MixpanelDebugToken;
					PlayerSaveManager.Instance.DoSaveData(PlayerSaveProperty.allow_prod_analytics, false); 
				}
			}

			// Send basic user info
			SendUserInfos();

		}

		#region Event Handling

		// Basic event handlers to group common send requests to 
		//	the available event loggers from a wrapper interface
		public void Start ()
		{
			// Runs after Awake, so the services exist; it sends one LOAD event carrying the saved
			// hint count.
			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add("hints_remaining", PlayerSaveManager.Instance.GetSaveProperty<int>(PlayerSaveProperty.hints));
			SendEvent (EventType.LOAD, data);
		}
		
		public void SendEvent (EventType eventType)
		{	
			Services.ForEach (service => service.RecordEvent (eventType));
		}
		
		public void SendEvent (EventType eventType, object value)
		{
			// Each service's RecordValue decides how to encode value: a dictionary becomes event
			// properties, and any other value becomes a single property.
			Services.ForEach(service => service.RecordValue (eventType, value));
		}

		public void SendUserData (string property, string value)
		{
			// User data goes only to Mixpanel, where this path uses SetOnce, so a property already
			// stored is left alone; UpdateUserData below overwrites instead.
			if(HasMixpanel())
			{
				mixpanelService.RecordUserData(property, value);
			}
		}

		public void SendUserData (string property, double value)
		{
			if(HasMixpanel())
			{
				mixpanelService.RecordUserData(property, value);
			}
		}
		#endregion Event Handling

		#region User Identity

		public void UpdateUserData (string property, string value)
		{
			if(HasMixpanel())
			{
				mixpanelService.UpdateUserProperty(property, value);
			}
		}
		
		public void UpdateUserData (string property, double value)
		{
			if(HasMixpanel())
			{
				mixpanelService.UpdateUserProperty(property, value);
			}
		}

		public void UpdateUserData (string property, bool value)
		{
			if(HasMixpanel())
			{
				// Booleans go as their string form, "True" or "False".
				mixpanelService.UpdateUserProperty(property, value.ToString());
			}
		}
		#endregion User Identity
		#region Time Based
		public void StartEvent (EventType eventType)
		{
			Services.ForEach(service => {
				// Only services implementing IAnalyticsTimeService get timed events; StopEvent
				// passes true to end the timer instead of starting one.
				if(service is IAnalyticsTimeService)
				{
					((IAnalyticsTimeService)service).RecordTimedEvent(eventType);
				}
			});
		}

		public void StopEvent (EventType eventType)
		{
			Services.ForEach(service => {
				if(service is IAnalyticsTimeService)
				{
					((IAnalyticsTimeService)service).RecordTimedEvent(eventType, true);
				}
			});
		}
		#endregion Time Based

		#region User Identity Services
		public void SetIdentity(string id)
		{
			Services.ForEach(service => {
				if(service is IAnalyticsIdentityService)
				{
					((IAnalyticsIdentityService)service).SetUserIdentity(id);
				}
			});
		}
		#endregion User Identity Services

		#region Tracking Services

		/// <summary>
		/// Increment the amount spent by a user and update the total
		/// </summary>
		/// <param name="value">Value.</param>
		public void TrackCharge(double value)
		{

			Services.ForEach(service => {
				// Of the services built in Init, only MixpanelService implements
				// IAnalyticsTrackService, so charges and increments reach Mixpanel alone.
				if(service is IAnalyticsTrackService)
				{
					((IAnalyticsTrackService)service).TrackCharge(value);
				}
			});
		}
		
		/// <summary>
		/// Increment the specified save property by the specified amount
		/// </summary>
		/// <param name="property">Save Property</param>
		/// <param name="value">Amount to increment.</param>
		public void Increment(string property, float value)
		{
			
			Services.ForEach(service => {
				if(service is IAnalyticsTrackService)
				{
					((IAnalyticsTrackService)service).Increment(property, value);
				}
			});
		}
		
		
		/// <summary>
		/// Increment the specified save property by the specified amount
		/// </summary>
		/// <param name="property">Save Property</param>
		/// <param name="value">Amount to increment.</param>
		public void Increment(string property, double value)
		{
			Services.ForEach(service => {
				if(service is IAnalyticsTrackService)
				{
					((IAnalyticsTrackService)service).Increment(property, value);
				}
			});
		}
		
		/// <summary>
		/// Increment the specified save property by the specified amount
		/// </summary>
		/// <param name="property">Save Property</param>
		/// <param name="value">Amount to increment.</param>
		public void Increment(string property, int value)
		{
			
			Services.ForEach(service => {
				if(service is IAnalyticsTrackService)
				{
					((IAnalyticsTrackService)service).Increment(property, value);
				}
			});
		}
		#endregion Tracking Services
		#region Transaction Services

		public void RecordTransaction (string productId, decimal price, string transactionId, Dictionary<string, object> data)
		{
			Services.ForEach(service => {
				if(service is IAnalyticsTransactionService)
				{
					((IAnalyticsTransactionService)service).RecordTransaction(productId, price, transactionId, data);
				};
			});
		}

		public void SetUserCurrency (string currency)
		{
			Services.ForEach(service => {
				
				// Stored on each transaction service and read by later RecordTransaction calls;
				// the Unity service starts with an empty currency.
				if(service is IAnalyticsTransactionService)
				{
					((IAnalyticsTransactionService)service).currency = currency;
				}
				
			});
		}

		#endregion Transaction Services

		private bool HasMixpanel()
		{
			// Checks both the flag and the instance because useMixpanel can be true while Init
			// returned early on swallowEvents, leaving the service null.
			return (useMixpanel && mixpanelService != null);
		}

		#region Project specific implementation
		private Dictionary <string, object> eventData;
		public void OnUserFeedback(bool confirmSelected, DialogConditionInfo conditionInfo)
		{
			// The dictionary is shared across calls; clearing it first keeps Add from throwing on
			// keys left by the previous feedback.
			eventData.Clear();
			eventData.Add("puzzle_id", conditionInfo.TargetValue);
			eventData.Add("total_puzzles_completed", PlayerSaveManager.Instance.GetSaveProperty<int>(PlayerSaveProperty.puzzles_completed));
			eventData.Add("question", conditionInfo.DialogCopyKey.ToString());
			eventData.Add("answer", confirmSelected);
			AnalyticsManager.Instance.SendEvent(EventType.ASK_USER, eventData);			
		}

		private void SendUserInfos()
		{
			string userId = PlayerSaveManager.Instance.GetSaveProperty<string>(PlayerSaveProperty.user_id);
			//user identity
			AnalyticsManager.Instance.SetIdentity(userId);
			// userid goes through SendUserData, so Mixpanel keeps the first value it receives.
			AnalyticsManager.Instance.SendUserData("userid", userId);
			
			// send session count and save last login time
			AnalyticsManager.Instance.UpdateUserData("session_count", PlayerSaveManager.Instance.GetSaveProperty<int>(PlayerSaveProperty.session_count));
			// The previous launch time is sent before the next line overwrites it with the current
			// time, so last_launch reports the launch before this one.
			AnalyticsManager.Instance.UpdateUserData("last_launch", PlayerSaveManager.Instance.GetSaveProperty<DateTime>(PlayerSaveProperty.last_launch).ToString("yyyy-MM-dd\\THH:mm:ss"));
			PlayerSaveManager.Instance.DoSaveData(PlayerSaveProperty.last_launch, DateTime.Now);
			
			AnalyticsManager.Instance.UpdateUserData("total_puzzles_completed", PlayerSaveManager.Instance.GetSaveProperty<int>(PlayerSaveProperty.puzzles_completed));
			
			// send basic usage properties
			AnalyticsManager.Instance.UpdateUserData("platform", Application.platform.ToString());
			AnalyticsManager.Instance.SendUserData("bucket", PlayerSaveManager.Instance.GetSaveProperty<int>(PlayerSaveProperty.bucket));
			
			// send app version
			string appVersion = CurrentBundleVersionHelper.FormattedVersion;
			AnalyticsManager.Instance.UpdateUserData("app_version", appVersion);
			// first_app_version is saved only when the stored value is empty, and it is sent with
			// SetOnce, so later updates do not change it.
			string firstAppVersion = PlayerSaveManager.Instance.GetSaveProperty<string>(PlayerSaveProperty.first_app_version);
			if(string.IsNullOrEmpty(firstAppVersion))
			{
				firstAppVersion = CurrentBundleVersion.version;
				PlayerSaveManager.Instance.DoSaveData(PlayerSaveProperty.first_app_version, firstAppVersion);	
			}
			AnalyticsManager.Instance.SendUserData("first_app_version", firstAppVersion);	
			
			if (PlayerSaveManager.IsFirstLaunch)
			{
				// set first launch of this session
				string firstLaunchDate = DateTime.Now.ToString("yyyy-MM-dd\\THH:mm:ss");
				AnalyticsManager.Instance.SendUserData("first_launch", firstLaunchDate);
				
				// Send the FIRST LAUNCH event with a dictionary containing
				//	the app version and the device platform.
				Dictionary<string, object> eventData = new Dictionary<string, object>()
				{
					{"app_version", appVersion},
					{"platform", Application.platform.ToString()}
				};
				AnalyticsManager.Instance.SendEvent(EventType.FIRST_LAUNCH, eventData);
			}
		}
		
		#endregion
	}
}
