using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;

using Newtonsoft.Json;

using PRIVARA.Common.UnityLogger;
using PRIVARA.Common.UnitySettings;

using UnityEngine;

namespace PRIVARA.Common.BI
{
	/// <summary>
	/// Business Intelligence class.
	/// </summary>
	public static class TRCBI
	{
		/// <summary>
		/// The page transition custom event name.
		/// </summary>
		private const string PAGE_TRANSITION_CUSTOM_EVENT_NAME = "PageTransition";

		/// <summary>
		/// The game played custom event name.
		/// </summary>
		private const string GAME_PLAYED_CUSTOM_EVENT_NAME = "GamePlayed";
		
		/// <summary>
		/// The interaction done custom event name.
		/// </summary>
		private const string INTERACTION_DONE_CUSTOM_EVENT_NAME = "InteractionDone";
		
		/// <summary>
		/// The collection completed custom event name.
		/// </summary>
		private const string COLLECTION_COMPLETED_CUSTOM_EVENT_NAME = "CollectionCompleted";
		
		/// <summary>
		/// The new account registration custom event name.
		/// </summary>
		private const string NEW_ACCOUNT_REGISTRATION_CUSTOM_EVENT_NAME = "NewAccountRegistration";
		
		/// <summary>
		/// The new reader added custom event name.
		/// </summary>
		private const string NEW_READER_ADDED_CUSTOM_EVENT_NAME = "NewReaderAdded";
		
		/// <summary>
		/// The load previous page custom event name.
		/// </summary>
		private const string LOAD_PREVIOUS_PAGE_CUSTOM_EVENT_NAME = "LoadPreviousPage";
		
		/// <summary>
		/// The reading mode changed event name.
		/// </summary>
		private const string READING_MODE_CHANGED_EVENT_NAME = "ReadingModeChanged";
		
		/// <summary>
		/// The sound mode changed event name.
		/// </summary>
		private const string SOUND_MODE_CHANGED_EVENT_NAME = "SoundModeChanged";
		
		/// <summary>
		/// The read to me mode changed event name.
		/// </summary>
		private const string READ_TO_ME_MODE_CHANGED_EVENT_NAME = "ReadToMeModeChanged";

		/// <summary>
		/// The intro video played event name.
		/// </summary>
		private const string INTRO_VIDEO_PLAYED_EVENT_NAME = "IntroVideoPlayed";

		/// <summary>
		/// The bedtime story mode changed event name.
		/// </summary>
		private const string BEDTIME_STORY_MODE_CHANGED_EVENT_NAME = "BedtimeStoryModeChanged";
		
		/// <summary>
		/// The rate me clicked event name.
		/// </summary>
		private const string RATE_ME_CLICKED_EVENT_NAME = "RateMeClicked";
		
		/// <summary>
		/// The tell a friend clicked event name.
		/// </summary>
		private const string TELL_A_FRIEND_CLICKED_EVENT_NAME = "TellAFriendClicked";		
		
		/// <summary>
		/// The submit feedback clicked event name.
		/// </summary>
		private const string SUBMIT_FEEDBACK_CLICKED_EVENT_NAME = "SubmitFeedbackClicked";
		
		/// <summary>
		/// The credits clicked event name.
		/// </summary>
		private const string CREDITS_CLICKED_EVENT_NAME = "CreditsClicked";

		/// <summary>
		/// The visit website clicked event name.
		/// </summary>
		private const string VISIT_WEBSITE_CLICKED_EVENT_NAME = "VisitWebsiteClicked";

		/// <summary>
		/// The active reader changed event name.
		/// </summary>
		private const string ACTIVE_READER_CHANGED_EVENT_NAME = "ActiveReaderChanged";

		/// <summary>
		/// The interaction mode on event name.
		/// </summary>
		private const string INTERACTION_MODE_ON_EVENT_NAME = "InteractionModeOn";
		
		/// <summary>
		/// The interaction mode off event name.
		/// </summary>
		private const string INTERACTION_MODE_OFF_EVENT_NAME = "InteractionModeOff";

		/// <summary>
		/// The mini game session event name.
		/// </summary>
		private const string MINI_GAME_SESSION_EVENT_NAME = "MiniGameSession";

		/// <summary>
		/// The tutorial started event name.
		/// </summary>
		private const string TUTORIAL_STARTED_EVENT_NAME = "TutorialStarted";

		/// <summary>
		/// The interaction event name.
		/// </summary>
		private const string INTERACTION_EVENT_NAME = "UserInteraction";

		/// <summary>
		/// The application usage event name.
		/// </summary>
		private const string APPLICATION_USAGE_EVENT_NAME = "ApplicationUsage";
		
		/// <summary>
		/// The sharing mode changed event name.
		/// </summary>
		private const string SHARING_MODE_CHANGED_EVENT_NAME = "SharingModeChanged";
			
		/// <summary>
		/// The application shared event name.
		/// </summary>
		private const string APPLICATION_SHARED_EVENT_NAME = "ApplicationShared";

		/// <summary>
		/// The parental gate event name.
		/// </summary>
		public const string PARENTAL_GATE_EVENT_NAME = "ParentalGateAction";

		/// <summary>
		/// The parental gate category name.
		/// </summary>
		public const string PARENTAL_GATE_CATEGORY_NAME = "ParentalGate";

		/// <summary>
		/// The shown category name.
		/// </summary>
		public const string SHOWN_CATEGORY_NAME = "Shown";

		/// <summary>
		/// The closed category name.
		/// </summary>
		public const string CLOSED_CATEGORY_NAME = "Closed";

		/// <summary>
		/// The version parameter name.
		/// </summary>
		private const string VERSION_PARAMETER_NAME = "v_maj";

		/// <summary>
		/// The level parameter name.
		/// </summary>
		private const string LEVEL_PARAMETER_NAME = "l";
		
		/// <summary>
		/// The category1 parameter name.
		/// </summary>
		private const string CATEGORY1_PARAMETER_NAME = "st1";
		
		/// <summary>
		/// The category2 parameter name.
		/// </summary>
		private const string CATEGORY2_PARAMETER_NAME = "st2";
		
		/// <summary>
		/// The category3 parameter name.
		/// </summary>
		private const string CATEGORY3_PARAMETER_NAME = "st3";
		
		/// <summary>
		/// The data parameter name.
		/// </summary>
		private const string DATA_PARAMETER_NAME = "data";

		/// <summary>
		/// The current page parameter name.
		/// </summary>
		private const string CURRENT_PAGE_PARAMETER_NAME = "CurrentPageName";

		/// <summary>
		/// The to page parameter name.
		/// </summary>
		private const string TO_PAGE_PARAMETER_NAME = "ToPageName";

		/// <summary>
		/// The percentage completed parameter name.
		/// </summary>
		private const string PERCENTAGE_COMPLETED_PARAMETER_NAME = "PercentageCompleted";

		/// <summary>
		/// The name parameter name.
		/// </summary>
		private const string NAME_PARAMETER_NAME = "Name";

		/// <summary>
		/// The is easy mode enabled parameter name.
		/// </summary>
		private const string IS_EASY_MODE_ENABLED_PARAMETER_NAME = "IsEasyModeEnabled";

		/// <summary>
		/// The is enabled parameter name.
		/// </summary>
		private const string IS_ENABLED_PARAMETER_NAME = "IsEnabled";

		/// <summary>
		/// The reader id parameter name.
		/// </summary>
		public const string READER_ID_PARAMETER_NAME = "ReaderId";

		/// <summary>
		/// The time spent on page parameter name.
		/// </summary>
		private const string TIME_SPENT_ON_PAGE_PARAMETER_NAME = "TimeOnPage";

		/// <summary>
		/// The duration parameter name.
		/// </summary>
		public const string DURATION_PARAMETER_NAME = "Duration";

		/// <summary>
		/// The access type parameter name.
		/// </summary>
		private const string ACCESS_TYPE_PARAMETER_NAME = "AccessType";

		/// <summary>
		/// The game plays parameter name.
		/// </summary>
		private const string GAME_PLAYS_PARAMETER_NAME = "GamePlays";

		/// <summary>
		/// The character parameter name.
		/// </summary>
		public const string CHARACTER_PARAMETER_NAME = "CharacterName";

		/// <summary>
		/// The score parameter name.
		/// </summary>
		public const string SCORE_PARAMETER_NAME = "Score";

        /// <summary>
        /// The game play information parameter name.
        /// </summary>
        public const string GAME_PLAY_INFORMATION_PARAMETER_NAME = "GamePlayInformation";

		/// <summary>
		/// The usage parameter name.
		/// </summary>
		private const string USAGE_PARAMETER_NAME = "Usage";

		/// <summary>
		/// The exit mode parameter name.
		/// </summary>
		public const string EXIT_MODE_PARAMETER_NAME = "ExitMode";

		/// <summary>
		/// The is sharing on parameter name.
		/// </summary>
		private const string IS_SHARING_ON_PARAMETER_NAME = "IsSharingOn";

		/// <summary>
		/// The sharing medium parameter name.
		/// </summary>
		private const string SHARING_MEDIUM_PARAMETER_NAME = "SharingMedium";

		/// <summary>
		/// The is bi enabled setting.
		/// </summary>
		private const string IS_BI_ENABLED_SETTING = "BIIsEnabled";

		/// <summary>
		/// The is live-application setting.
		/// </summary>
		private const string IS_LIVE_APPLICATION_SETTING = "BIIsLiveApplication";

		/// <summary>
		/// The is test mode setting.
		/// </summary>
		private const string IS_TEST_MODE_SETTING = "BIIsTestMode";

		/// <summary>
		/// The enable debugging setting.
		/// </summary>
		private const string IS_DEBUGGING_ENABLED_SETTING = "BIIsDebuggingEnabled";

		/// <summary>
		/// The queue size setting.
		/// </summary>
		private const string QUEUE_SIZE_SETTING = "BIQueueSize";

		/// <summary>
		/// The version number.
		/// </summary>
		private static String _versionNumber;

		/// <summary>
		/// The alpha-numeric validation regex.
		/// </summary>
		private static Regex _alphaNumericValidationRegex;

		/// <summary>
		/// Initializes the static members of the <see cref="PRIVARA.Common.BI.TRCBI"/> class.
		/// </summary>
		static TRCBI()
		{
			// Alpha-Numeric Validation RegExp
			_alphaNumericValidationRegex = new System.Text.RegularExpressions.Regex("^([a-zA-Z0-9-_]){1,32}$");
		}

		/// <summary>
		/// Sets the session API keys.
		/// </summary>
		private static void SetSessionAPIKeys()
		{
			AndroidProductionSessionAPIKey = "YOUR_ANDROID_PRODUCTION_SESSION_API_KEY";
			AndroidQASessionAPIKey = "YOUR_ANDROID_QA_SESSION_API_KEY";
			IOSProductionSessionAPIKey = "YOUR_IOS_PRODUCTION_SESSION_API_KEY";
			IOSQASessionAPIKey = "YOUR_IOS_QA_SESSION_API_KEY";
		}
		
		/// <summary>
		/// Gets or sets the Android production session API key.
		/// </summary>
		/// <value>The Android production session API key.</value>
		private static string AndroidProductionSessionAPIKey { get; set; }
				
		/// <summary>
		/// Gets or sets the Android QA session API key.
		/// </summary>
		/// <value>The Android QA session API key.</value>
		private static string AndroidQASessionAPIKey { get; set; }
		
		/// <summary>
		/// Gets or sets the IOS production session API key.
		/// </summary>
		/// <value>The IOS production session API key.</value>
		private static string IOSProductionSessionAPIKey { get; set; }
		
		/// <summary>
		/// Gets or sets the IOS QA session API key.
		/// </summary>
		/// <value>The IOS QA session API key.</value>
		private static string IOSQASessionAPIKey { get; set; }

		/// <summary>
		/// Gets a value indicating whether this instance is BI enabled.
		/// </summary>
		/// <value><c>true</c> if this instance is BI enabled; otherwise, <c>false</c>.</value>
		private static bool IsBIEnabled
		{
			get
			{
				return PRIVARASettings.Get<bool>(IS_BI_ENABLED_SETTING, true);
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is a live-application..
		/// </summary>
		/// <value><c>true</c> if this instance is a live-application; otherwise, <c>false</c>.</value>
		private static bool IsLiveApplication
		{
			get
			{
				// If flag is not set in settings, default to if this is a debug build or not
				return PRIVARASettings.Get<bool>(IS_LIVE_APPLICATION_SETTING, !Debug.isDebugBuild);
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is in test mode.
		/// </summary>
		/// <value><c>true</c> if this instance is in test mode; otherwise, <c>false</c>.</value>
		private static bool IsTestMode
		{
			get
			{
				// If flag is not set in settings, default to if this is a debug build or not
				return PRIVARASettings.Get<bool>(IS_TEST_MODE_SETTING, Debug.isDebugBuild);
			}
		}

		/// <summary>
		/// Gets a value indicating whether debugging is enabled.
		/// </summary>
		/// <value><c>true</c> if debugging is enabled; otherwise, <c>false</c>.</value>
		private static bool IsDebuggingEnabled
		{
			get
			{
				// If flag is not set in settings, default to if this is a debug build or not
				return PRIVARASettings.Get<bool>(IS_DEBUGGING_ENABLED_SETTING, Debug.isDebugBuild);
			}
		}
		
		/// <summary>
		/// Gets the queue size.
		/// </summary>
		/// <value>The queue size.</value>
		private static int QueueSize
		{
			get
			{
				return PRIVARASettings.Get<int>(QUEUE_SIZE_SETTING, 499);
			}
		}

		/// <summary>
		/// Starts the session.
		/// </summary>
		public static bool StartSession()
		{
			if(!IsBIEnabled)
			{
				return false;
			}
			
			// By default, will utilize production session API name unless application is not live-application.
			// Documentation on Kontagent internal test mode:
			// http://support.kontagent.com/knowledgebase/topics/56646-how-do-we-use-kontagent-in-any-testing-environment?nav=toc
			// If IsTestMode is true, will set the Kontagent module to test mode (qa).
			// If the settings file doesn't contain the setting IS_TEST_MODE_SETTING (BIIsTestMode), then IsTestMode defaults to if this is a debug build or not.
			// See the documentation of the TestMode property on Kontagent's dashboard.
			KontagentBinding.startSession(GetSessionAPIKey(), IsTestMode, null, true);
			KontagentBinding.changeMaxQueueSizeForSessionApiKey(QueueSize, GetSessionAPIKey());
				
			if (IsDebuggingEnabled) 
			{
				KontagentBinding.enableDebug ();
			}
			else 
			{
				KontagentBinding.disableDebug();
			}

			return true;
		}
				
		/// <summary>
		/// Stops the session.
		/// </summary>
		public static void StopSession()
		{
			if(!IsBIEnabled)
			{
				return;
			}
			
			KontagentBinding.stopSession();
		}

		#region Send Event Methods

		/// <summary>
		/// Sends the device information.
		/// </summary>
		/// <returns>The device information.</returns>
		public static void SendDeviceInformation()
		{
			if(!IsBIEnabled)
			{
				return;
			}
			
			Dictionary<string, string> optionalParams = new Dictionary<string, string>();
			
			// Send the application version number.
			String versionNumber = GetApplicationVersionNumber();
			if(!String.IsNullOrEmpty(versionNumber))
			{
				optionalParams.Add(VERSION_PARAMETER_NAME, versionNumber);
			}
			
			KontagentBinding.sendDeviceInformation(optionalParams);
		}		

		/// <summary>
		/// Sends a custom event.
		/// </summary>
		/// <returns>Inspired to describe event context.</returns>
		/// <param name="eventName">Event name - alpha-numeric with underscore, maximum 32 characters - e.g. "ApplicationStarted" or "PageTransition".</param>
		/// <param name="eventValue">Event value - non negative value or zero.</param>
		/// <param name="category1">Category 1 - alpha-numeric with underscore, maximum 32 characters - e.g. "HomePage" or "LeaderboardPage".</param>
		/// <param name="category2">Category 2 - alpha-numeric with underscore, maximum 32 characters.</param>
		/// <param name="category3">Category 3 - alpha-numeric with underscore, maximum 32 characters.</param>
		/// <param name="customDataMap">Custom data - dynamic Json format.</param>
		public static void SendCustomEvent(string eventName, int eventValue, string category1 = null, string category2 = null, string category3 = null, Dictionary<string, object> customDataMap = null)
		{
			if(!IsBIEnabled)
			{
				return;
			}
			
			if(!ValidateParameters(eventName, category1, category2, category3))
			{
				return;
			}
			
			Dictionary<string, string> optionalParams = new Dictionary<string, string>();
			
			// Add the optional level value parameter
			AddCustomEventLevelValue(optionalParams);
			
			// Add the optional category1 parameter
			if (!String.IsNullOrEmpty(category1))
			{
				optionalParams.Add(CATEGORY1_PARAMETER_NAME, category1);
			}
			
			// Add the optional category2 parameter
			if (!String.IsNullOrEmpty(category2))
			{
				optionalParams.Add(CATEGORY2_PARAMETER_NAME, category2);
			}
			
			// Add the optional category3 parameter
			if (!String.IsNullOrEmpty(category3))
			{
				optionalParams.Add(CATEGORY3_PARAMETER_NAME, category3);
			}
			
			// Add the optional data parameter
			if (null != customDataMap) 
			{
				AddCustomEventDataValue(optionalParams, customDataMap);
			}
			
			KontagentBinding.customEvent(eventName, optionalParams);
		}

		/// <summary>
		/// Sends the page transition.
		/// </summary>
		/// <returns>The page transition.</returns>
		/// <param name="currentPageName">Current page name.</param>
		/// <param name="toPageName">To page name.</param>
		/// <param name="percentageCompleted">Percentage completed.</param>
		/// <param name="readerId">Reader identifier.</param>
		/// <param name="timeOnPage">Time on page.</param>
		public static void SendPageTransition(string currentPageName, string toPageName, float percentageCompleted, int readerId, int timeOnPage)
		{	
			Dictionary<string, object> customDataMap = new Dictionary<string, object>();
			customDataMap.Add(CURRENT_PAGE_PARAMETER_NAME, currentPageName);
			customDataMap.Add(TO_PAGE_PARAMETER_NAME, toPageName);
			customDataMap.Add(PERCENTAGE_COMPLETED_PARAMETER_NAME, percentageCompleted.ToString("F"));
			customDataMap.Add(READER_ID_PARAMETER_NAME, readerId.ToString());
			customDataMap.Add(TIME_SPENT_ON_PAGE_PARAMETER_NAME, timeOnPage.ToString());
			
			SendCustomEvent(PAGE_TRANSITION_CUSTOM_EVENT_NAME, customDataMap);
		}
		
		/// <summary>
		/// Sends the game played.
		/// </summary>
		/// <returns>The game played.</returns>
		/// <param name="name">Name.</param>
		/// <param name="readerId">Reader identifier.</param>
		public static void SendGamePlayed(string name, int readerId)
		{		
			Dictionary<string, object> customDataMap = new Dictionary<string, object>();
			customDataMap.Add(NAME_PARAMETER_NAME, name);
			customDataMap.Add(READER_ID_PARAMETER_NAME, readerId.ToString());
			
			SendCustomEvent(GAME_PLAYED_CUSTOM_EVENT_NAME, customDataMap);
		}
		
		/// <summary>
		/// Sends the interaction done.
		/// </summary>
		/// <returns>The interaction done.</returns>
		/// <param name="name">Name.</param>
		/// <param name="readerId">Reader identifier.</param>
		public static void SendInteractionDone(string name, int readerId)
		{		
			Dictionary<string, object> customDataMap = new Dictionary<string, object>();
			customDataMap.Add(NAME_PARAMETER_NAME, name);
			customDataMap.Add(READER_ID_PARAMETER_NAME, readerId.ToString());
			
			SendCustomEvent(INTERACTION_DONE_CUSTOM_EVENT_NAME, customDataMap);
		}
		
		/// <summary>
		/// Sends the collection completed.
		/// </summary>
		/// <returns>The collection completed.</returns>
		/// <param name="name">Name.</param>
		/// <param name="readerId">Reader identifier.</param>
		public static void SendCollectionCompleted(string name, int readerId)
		{
			Dictionary<string, object> customDataMap = new Dictionary<string, object>();
			customDataMap.Add(NAME_PARAMETER_NAME, name);
			customDataMap.Add(READER_ID_PARAMETER_NAME, readerId.ToString());
			
			SendCustomEvent(COLLECTION_COMPLETED_CUSTOM_EVENT_NAME, customDataMap);
		}
			
		/// <summary>
		/// Sends the new account registration.
		/// </summary>
		/// <returns>The new account registration.</returns>
		public static void SendNewAccountRegistration()
		{
			SendCustomEvent(NEW_ACCOUNT_REGISTRATION_CUSTOM_EVENT_NAME, null);
		}

		/// <summary>
		/// Sends the new reader added.
		/// </summary>
		/// <returns>The new reader added.</returns>
		public static void SendNewReaderAdded()
		{
			SendCustomEvent(NEW_READER_ADDED_CUSTOM_EVENT_NAME, null);
		}
		
		/// <summary>
		/// Sends the back button pressed.
		/// </summary>
		/// <returns>The back button pressed.</returns>
		/// <param name="currentPageName">Current page name.</param>
		/// <param name="readerId">Reader identifier.</param>
		public static void SendBackButtonPressed(string currentPageName, int readerId)
		{		
			Dictionary<string, object> customDataMap = new Dictionary<string, object>();
			customDataMap.Add(CURRENT_PAGE_PARAMETER_NAME, currentPageName);
			customDataMap.Add(READER_ID_PARAMETER_NAME, readerId.ToString());
			
			SendCustomEvent(LOAD_PREVIOUS_PAGE_CUSTOM_EVENT_NAME, customDataMap);
		}
		
		/// <summary>
		/// Sends the reading mode changed.
		/// </summary>
		/// <returns>The reading mode changed.</returns>
		/// <param name="currentPageName">Current page name.</param>
		/// <param name="isEasyModeEnabled">True if easy mode enabled, False otherwise.</param>
		/// <param name="readerId">Reader identifier.</param>
		public static void SendReadingModeChanged(string currentPageName, bool isEasyModeEnabled, int readerId)
		{
			Dictionary<string, object> customDataMap = new Dictionary<string, object>();
			customDataMap.Add(CURRENT_PAGE_PARAMETER_NAME, currentPageName);
			customDataMap.Add(IS_EASY_MODE_ENABLED_PARAMETER_NAME, isEasyModeEnabled.ToString());
			customDataMap.Add(READER_ID_PARAMETER_NAME, readerId.ToString());
			
			SendCustomEvent(READING_MODE_CHANGED_EVENT_NAME, customDataMap);
		}

		/// <summary>
		/// Sends the sound mode changed.
		/// </summary>
		/// <returns>The sound mode changed.</returns>
		/// <param name="currentPageName">Current page name.</param>
		/// <param name="isEnabled">True if sound mode enabled, False otherwise.</param>
		/// <param name="readerId">Reader identifier.</param>
		public static void SendSoundModeChanged(string currentPageName, bool isEnabled, int readerId)
		{		
			Dictionary<string, object> customDataMap = new Dictionary<string, object>();
			customDataMap.Add(CURRENT_PAGE_PARAMETER_NAME, currentPageName);
			customDataMap.Add(IS_ENABLED_PARAMETER_NAME, isEnabled.ToString());
			customDataMap.Add(READER_ID_PARAMETER_NAME, readerId.ToString());
			
			SendCustomEvent(SOUND_MODE_CHANGED_EVENT_NAME, customDataMap);
		}

		/// <summary>
		/// Sends the read to me mode changed.
		/// </summary>
		/// <returns>The read to me mode changed.</returns>
		/// <param name="currentPageName">Current page name.</param>
		/// <param name="isEnabled">True if read to me mode enabled, False otherwise.</param>
		/// <param name="readerId">Reader identifier.</param>
		public static void SendReadToMeModeChanged(string currentPageName, bool isEnabled, int readerId)
		{
			Dictionary<string, object> customDataMap = new Dictionary<string, object>();
			customDataMap.Add(CURRENT_PAGE_PARAMETER_NAME, currentPageName);
			customDataMap.Add(IS_ENABLED_PARAMETER_NAME, isEnabled.ToString());
			customDataMap.Add(READER_ID_PARAMETER_NAME, readerId.ToString());
			
			SendCustomEvent(READ_TO_ME_MODE_CHANGED_EVENT_NAME, customDataMap);
		}

		/// <summary>
		/// Sends the intro video played.
		/// </summary>
		/// <returns>The intro video played.</returns>
		/// <param name="readerId">Reader identifier.</param>
		public static void SendIntroVideoPlayed(int readerId)
		{	
			Dictionary<string, object> customDataMap = new Dictionary<string, object>();
			customDataMap.Add(READER_ID_PARAMETER_NAME, readerId.ToString());
			
			SendCustomEvent(INTRO_VIDEO_PLAYED_EVENT_NAME, customDataMap);
		}

		/// <summary>
		/// Sends the bedtime story mode changed.
		/// </summary>
		/// <returns>The bedtime story mode changed.</returns>
		/// <param name="currentPageName">Current page name.</param>
		/// <param name="isEnabled">True if Bedtime mode enabled, False otherwise.</param>
		/// <param name="readerId">Reader identifier.</param>
		public static void SendBedtimeStoryModeChanged(string currentPageName, bool isEnabled, int readerId)
		{
			Dictionary<string, object> customDataMap = new Dictionary<string, object>();
			customDataMap.Add(CURRENT_PAGE_PARAMETER_NAME, currentPageName);
			customDataMap.Add(IS_ENABLED_PARAMETER_NAME, isEnabled.ToString());
			customDataMap.Add(READER_ID_PARAMETER_NAME, readerId.ToString());
			
			SendCustomEvent(BEDTIME_STORY_MODE_CHANGED_EVENT_NAME, customDataMap);
		}
		
		/// <summary>
		/// Sends the rate me clicked.
		/// </summary>
		/// <returns>The rate me clicked.</returns>
		/// <param name="readerId">Reader identifier.</param>
		public static void SendRateMeClicked(int readerId)
		{		
			Dictionary<string, object> customDataMap = new Dictionary<string, object>();
			customDataMap.Add(READER_ID_PARAMETER_NAME, readerId.ToString());
			
			SendCustomEvent(RATE_ME_CLICKED_EVENT_NAME, customDataMap);
		}
		
		/// <summary>
		/// Sends the tell a friend clicked.
		/// </summary>
		/// <returns>The tell a friend clicked.</returns>
		/// <param name="readerId">Reader identifier.</param>
		public static void SendTellAFriendClicked(int readerId)
		{
			Dictionary<string, object> customDataMap = new Dictionary<string, object>();
			customDataMap.Add(READER_ID_PARAMETER_NAME, readerId.ToString());
			
			SendCustomEvent(TELL_A_FRIEND_CLICKED_EVENT_NAME, customDataMap);
		}

		/// <summary>
		/// Sends the submit feedback clicked.
		/// </summary>
		/// <returns>The submit feedback clicked.</returns>
		/// <param name="readerId">Reader identifier.</param>
		public static void SendSubmitFeedbackClicked(int readerId)
		{		
			Dictionary<string, object> customDataMap = new Dictionary<string, object>();
			customDataMap.Add(READER_ID_PARAMETER_NAME, readerId.ToString());
			
			SendCustomEvent(SUBMIT_FEEDBACK_CLICKED_EVENT_NAME, customDataMap);
		}
	
		/// <summary>
		/// Sends the credits clicked.
		/// </summary>
		/// <returns>The credits clicked.</returns>
		/// <param name="readerId">Reader identifier.</param>
		public static void SendCreditsClicked(int readerId)
		{	
			Dictionary<string, object> customDataMap = new Dictionary<string, object>();
			customDataMap.Add(READER_ID_PARAMETER_NAME, readerId.ToString());
			
			SendCustomEvent(CREDITS_CLICKED_EVENT_NAME, customDataMap);
		}
				
		/// <summary>
		/// Sends the visit website clicked.
		/// </summary>
		/// <returns>The visit website clicked.</returns>
		/// <param name="readerId">Reader identifier.</param>
		public static void SendVisitWebsiteClicked(int readerId)
		{	
			Dictionary<string, object> customDataMap = new Dictionary<string, object>();
			customDataMap.Add(READER_ID_PARAMETER_NAME, readerId.ToString());
			
			SendCustomEvent(VISIT_WEBSITE_CLICKED_EVENT_NAME, customDataMap);
		}
		
		/// <summary>
		/// Sends the active reader changed.
		/// </summary>
		/// <returns>The active reader changed.</returns>
		/// <param name="newReaderId">New reader identifier.</param>
		public static void SendActiveReaderChanged(int newReaderId)
		{		
			Dictionary<string, object> customDataMap = new Dictionary<string, object>();
			customDataMap.Add(READER_ID_PARAMETER_NAME, newReaderId.ToString());
			
			SendCustomEvent(ACTIVE_READER_CHANGED_EVENT_NAME, customDataMap);
		}

		/// <summary>
		/// Sends the interaction mode changed.
		/// </summary>
		/// <returns>The interaction mode off.</returns>
		/// <param name="newReaderId">New reader identifier.</param>
		/// <param name="IsInteractionOn">If set to <c>true</c> is interaction on.</param>
		public static void SendInteractionModeChanged(int newReaderId, bool IsInteractionOn)
		{
			Dictionary<string, object> customDataMap = new Dictionary<string, object>();
			customDataMap.Add(READER_ID_PARAMETER_NAME, newReaderId.ToString());

			// send on or off.
			var interactionModeOn = IsInteractionOn ? INTERACTION_MODE_ON_EVENT_NAME :
													  INTERACTION_MODE_OFF_EVENT_NAME;

			SendCustomEvent(interactionModeOn, customDataMap);
		}

		/// <summary>
		/// Sends the interaction mode off.
		/// </summary>
		/// <returns>The interaction mode off.</returns>
		/// <param name="newReaderId">New reader identifier.</param>
		public static void SendInteractionModeOff(int newReaderId)
		{		
			Dictionary<string, object> customDataMap = new Dictionary<string, object>();
			customDataMap.Add(READER_ID_PARAMETER_NAME, newReaderId.ToString());
			
			SendCustomEvent(INTERACTION_MODE_OFF_EVENT_NAME, customDataMap);
		}

		/// <summary>
		/// Sends the mini game session.
		/// </summary>
		/// <returns>The mini game session.</returns>
		/// <param name="gameName">Game name.</param>
		/// <param name="sessionDuration">Session duration.</param>
		/// <param name="accessType">Access type.</param>
		/// <param name="readerId">Reader identifier.</param>
		/// <param name="gamePlays">Game plays.</param> 
		public static void SendMiniGameSession(string gameName, int sessionDuration, string accessType, int readerId, List<object> gamePlays)
		{		
			Dictionary<string, object> customDataMap = new Dictionary<string, object>();
			customDataMap.Add(NAME_PARAMETER_NAME, gameName);
			customDataMap.Add(DURATION_PARAMETER_NAME, sessionDuration.ToString());
			customDataMap.Add(ACCESS_TYPE_PARAMETER_NAME, accessType);
			customDataMap.Add(READER_ID_PARAMETER_NAME, readerId.ToString());
			customDataMap.Add(GAME_PLAYS_PARAMETER_NAME, gamePlays);
			
			SendCustomEvent(MINI_GAME_SESSION_EVENT_NAME, customDataMap);
		}
		
		/// <summary>
		/// Sends the tutorial started.
		/// </summary>
		/// <returns>The tutorial started.</returns>
		/// <param name="name">Name.</param>
		/// <param name="readerId">Reader identifier.</param>
		public static void SendTutorialStarted(string name, int readerId)
		{		
			Dictionary<string, object> customDataMap = new Dictionary<string, object>();
			customDataMap.Add(NAME_PARAMETER_NAME, name);
			customDataMap.Add(READER_ID_PARAMETER_NAME, readerId.ToString());
			
			SendCustomEvent(TUTORIAL_STARTED_EVENT_NAME, customDataMap);
		}

		/// <summary>
		/// Sends the interaction.
		/// </summary>
		/// <returns>The interaction.</returns>
		/// <param name="interactionName">Interaction name.</param>
		/// <param name="readerId">Reader identifier.</param>
		public static void SendInteraction(string interactionName, int readerId)
		{		
			Dictionary<string, object> customDataMap = new Dictionary<string, object>();
			customDataMap.Add(NAME_PARAMETER_NAME, interactionName);
			customDataMap.Add(READER_ID_PARAMETER_NAME, readerId.ToString());
			
			SendCustomEvent(INTERACTION_EVENT_NAME, customDataMap);
		}

		/// <summary>
		/// Sends the application usage.
		/// </summary>
		/// <returns>The application usage.</returns>
		/// <param name="applicationName">Application name.</param>
		/// <param name="usageInformation">Usage information.</param>
		public static void SendApplicationUsage(string applicationName, List<object> usageInformation)
		{		
			Dictionary<string, object> customDataMap = new Dictionary<string, object>();
			customDataMap.Add(NAME_PARAMETER_NAME, applicationName);
			customDataMap.Add(USAGE_PARAMETER_NAME, usageInformation);
			
			SendCustomEvent(APPLICATION_USAGE_EVENT_NAME, customDataMap);
		}
		
		/// <summary>
		/// Sends the sharing mode changed.
		/// </summary>
		/// <returns>The sharing mode changed.</returns>
		/// <param name="isSharingOn">If set to <c>true</c> is sharing on.</param>
		public static void SendSharingModeChanged(bool isSharingOn)
		{		
			Dictionary<string, object> customDataMap = new Dictionary<string, object>();
			customDataMap.Add(IS_SHARING_ON_PARAMETER_NAME, isSharingOn.ToString());
			
			SendCustomEvent(SHARING_MODE_CHANGED_EVENT_NAME, customDataMap);
		}

        /// <summary>
        /// Sends the application shared.
        /// </summary>
        /// <returns>The application shared.</returns>
        /// <param name="sharingMedium">Sharing medium.</param>
        public static void SendApplicationShared(SharingMedium sharingMedium)
		{		
			Dictionary<string, object> customDataMap = new Dictionary<string, object>();
			customDataMap.Add(SHARING_MEDIUM_PARAMETER_NAME, sharingMedium.ToString());
			
			SendCustomEvent(APPLICATION_SHARED_EVENT_NAME, customDataMap);
		}
		
		#endregion

		#region Private Methods
		
		/// <summary>
		/// Gets the session API key.
		/// </summary>
		/// <returns>The session API key.</returns>
		private static string GetSessionAPIKey()
		{
			string sessionAPIKey = String.Empty;
			SetSessionAPIKeys();
			
			// If IsLiveApplication is true, the production session key will be used.
			// If IsLiveApplication is false, the QA session key will be used.
			// The default behaviour of IsLiveApplication is that it is true except a debug build. (Debug.isDebugBuild)
			if(IsLiveApplication)
            {
#if UNITY_ANDROID
				sessionAPIKey = AndroidProductionSessionAPIKey;
#elif UNITY_IPHONE || UNITY_IOS
				sessionAPIKey = IOSProductionSessionAPIKey;
#endif
            } else {
#if UNITY_ANDROID
				sessionAPIKey = AndroidQASessionAPIKey;
#elif UNITY_IPHONE || UNITY_IOS
				sessionAPIKey = IOSQASessionAPIKey;
#endif
			}

			// Has SetSessionAPIKeys() been implemented?
			if(String.IsNullOrEmpty(sessionAPIKey))
			{
				PRIVARADebug.Log("TRCBI.GetSessionAPIKey", LogLevel.Error, "The session key cannot be empty. Perhaps the partial method SetSessionAPIKeys() was not implemented.");
			}
			
			return sessionAPIKey;
		}

		/// <summary>
		/// Gets the application version number.
		/// </summary>
		/// <returns>The application version number.</returns>
		private static string GetApplicationVersionNumber()
		{
			if(String.IsNullOrEmpty(_versionNumber))
			{
				TextAsset versionResource = UnityEngine.Resources.Load("version") as TextAsset;
				if(null != versionResource && !String.IsNullOrEmpty(versionResource.text))
				{
					_versionNumber = versionResource.text;
				}
			}
			
			return _versionNumber;
		}
		
		/// <summary>
		/// Gets the custom event level value.
		/// </summary>
		/// <returns>The custom event level value.</returns>
		private static string GetCustomEventLevelValue()
		{
			// Level can be between zero and 255 inclusively.
			int levelValue = Application.loadedLevel;
			if(levelValue > -1 && levelValue < 256)
			{
				return levelValue.ToString();
			}
			return String.Empty;
		}
		
		/// <summary>
		/// Adds the custom event level value.
		/// </summary>
		/// <returns>The custom event level value.</returns>
		/// <param name="optionalParams">Optional parameters.</param>
		private static void AddCustomEventLevelValue(Dictionary<string, string> optionalParams)
		{
			string eventLevel = GetCustomEventLevelValue();
			
			if(!String.IsNullOrEmpty(eventLevel))
			{
				optionalParams.Add(LEVEL_PARAMETER_NAME, eventLevel);
			}
		}
		
		/// <summary>
		/// Adds the custom event data value.
		/// </summary>
		/// <returns>The custom event data value.</returns>
		/// <param name="optionalParams">Optional parameters.</param>
		/// <param name="dataMap">Data map.</param>
		private static void AddCustomEventDataValue(Dictionary<string, string> optionalParams, Dictionary<string, object> dataMap)
		{
			string data = JsonConvert.SerializeObject(dataMap);
			
			optionalParams.Add(DATA_PARAMETER_NAME, data);
		}
		
		/// <summary>
		/// Sends the custom event.
		/// </summary>
		/// <returns>The custom event.</returns>
		/// <param name="eventName">Event name.</param>
		/// <param name="customDataMap">Custom data map.</param>
		private static void SendCustomEvent(string eventName, Dictionary<string, object> customDataMap)
		{
			SendCustomEvent(eventName, 0, String.Empty, String.Empty, String.Empty, customDataMap);
		}

		/// <summary>
		/// Validates the parameters.
		/// </summary>
		/// <returns><c>true</c>, if parameters were validated, <c>false</c> otherwise.</returns>
		/// <param name="eventName">Event name.</param>
		/// <param name="category1">Category1.</param>
		/// <param name="category2">Category2.</param>
		/// <param name="category3">Category3.</param>
		private static bool ValidateParameters(string eventName, string category1, string category2, string category3)
		{
			if(!IsValidAlphaNumberString(eventName, false))
			{
				PRIVARADebug.Log("TRCBI.ValidateParameters", LogLevel.Error, "The event name '{0}' is not valid.", eventName);
				return false;
			}
			else if(!IsValidAlphaNumberString(category1, true))
			{
				PRIVARADebug.Log("TRCBI.ValidateParameters", LogLevel.Error, "The category1 name '{0}' is not valid.",category1);
				return false;
			}
			else if(!IsValidAlphaNumberString(category2, true))
			{
				PRIVARADebug.Log("TRCBI.ValidateParameters", LogLevel.Error, "The category2 name '{0}' is not valid.",category2);
				return false;
			}
			else if(!IsValidAlphaNumberString(category3, true))
			{
				PRIVARADebug.Log("TRCBI.ValidateParameters", LogLevel.Error, "The category3 name '{0}' is not valid.",category3);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Determines whether the supplied string is a valid alphanumeric string.
		/// http://support.kontagent.com/knowledgebase/articles/550044-advanced-topics
		/// Kontagent: ... a-zA-Z0-9_ are allowed, and the maximum length is 32 characters
		/// </summary>
		/// <returns><c>true</c> if the value is valid alphanumeric string; otherwise, <c>false</c>.</returns>
		/// <param name="value">Value.</param>
		/// <param name="allowEmpty">If set to <c>true</c> allow empty.</param>
		private static bool IsValidAlphaNumberString(string value, bool allowEmpty)
		{
			// By default, Kontagent allows the empty string for additional data such as category1, category2, category3
			if(allowEmpty)
			{
				return String.IsNullOrEmpty(value) || _alphaNumericValidationRegex.IsMatch(value);
			}
			
			// Here we don't allow the empty string such as eventName			
			return !String.IsNullOrEmpty(value) && _alphaNumericValidationRegex.IsMatch(value);
		}	
		#endregion
	}
}
