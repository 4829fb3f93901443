/*
 * Loads key/value settings once and exposes typed lookups through static Get and Has. Loading
 * happens on first access or in any instance's Awake. The Settings text asset in Resources is
 * parsed first. A Settings.txt in the folder above Application.dataPath, if present, is parsed
 * next and used in its place.
 */
using System.IO;
using UnityEngine;

namespace PRIVARA.Common.UnitySettings
{
	public class PRIVARASettings : MonoBehaviour
	{
		public static readonly string SETTINGS_FILE_NAME = "Settings";
		public static readonly string SETTINGS_FILE_FORMAT = "{0}.txt";
		public static readonly string SETTINGS_FILE = string.Format(SETTINGS_FILE_FORMAT, SETTINGS_FILE_NAME);
		private static SettingsParser _settingsParser;

		private static SettingsParser SettingsParser
		{
			get
			{
				if (_settingsParser == null)
				{
					InitializeSettings();
				}

				return _settingsParser;
			}
		}
		
		// Use this for initialization
		private void Awake()
		{
			if (_settingsParser == null)
			{
				InitializeSettings();
			}
		}
		
		private static void InitializeSettings()
		{
			// Resources.Load returns null when no Settings asset exists, and reading .text on it
			// then throws.
			TextAsset textAsset = (TextAsset)Resources.Load(SETTINGS_FILE_NAME, typeof(TextAsset));
			_settingsParser = new SettingsParser(textAsset.text);
			_settingsParser.Initialize();
            // For example, dataPath "C:/Game/Game_Data" gives "C:/Game/Settings.txt".
            string settingsPath = Path.Combine(Directory.GetParent(Application.dataPath).FullName, SETTINGS_FILE);
            if (File.Exists(settingsPath))
            {
                string text = File.ReadAllText(settingsPath);
                SettingsParser overrideParser = new SettingsParser(text);
				overrideParser.Initialize();
                // The file fully replaces the bundled settings instead of merging with them, so
                // keys only in the bundled asset are no longer found.
                _settingsParser = overrideParser;
            }
			
			if (_settingsParser == null)
			{
				throw new PRIVARASettingsException("Could not initialize settings!");
			}
		}
		
		/// <summary>
		/// Goes through the lazy SettingsParser property, so lookups work even before any
		/// instance's Awake has run.
		/// </summary>
		public static T Get<T>(string name)
		{
			return SettingsParser.GetSetting<T>(name);
		}

		public static T Get<T>(string name, T defaultValue)
		{
			return SettingsParser.GetSetting<T>(name, defaultValue);
		}

		public static bool Has(string name)
		{
			return SettingsParser.HasSetting(name);
		}
	}
}
