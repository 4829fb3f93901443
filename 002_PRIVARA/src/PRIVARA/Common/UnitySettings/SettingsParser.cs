using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace PRIVARA.Common.UnitySettings
{
    /// <summary>
    /// Allows parsing settings out of an arbitrary text chunk. The text should consist of space-separated key-value
    /// pairs, one per line, with lines starting with // ignored.
    /// </summary>
    public class SettingsParser
    {
        /* --------------------- *
         * BEGIN PRIVATE MEMBERS *
         * --------------------- */

        // The actual settings.
        private Dictionary<string, string> _settings;

        // The original text, provided to you.
        private string _text;

        /* -------------------- *
         * BEGIN PUBLIC MEMBERS *
         * -------------------- */

        public SettingsParser(string text)
        {
            // Only stores the text. Nothing is parsed until Initialize runs, and every lookup
            // before that throws.
            _text = text;
        }

        /// <summary>
        /// The method that populates the settings. Always call this before anything else! Will throw an exception if the
        /// text is invalid.
        /// </summary>
        public void Initialize()
        {
            // Calling this again re-parses the same text into a new dictionary. Null or empty text
            // throws before the old settings are replaced.
            ParseSettingsText();
        }

        public bool HasSetting(string name)
        {
            // Throws if Initialize has not run. Name matching ignores case.
            EnsureSettingsInitialized();
            return _settings.ContainsKey(name);
        }

        /// <summary>
        /// Get a setting as the given type. Throws an exception if the setting is not found.
        /// </summary>
        public T GetSetting<T>(string name)
        {
            string value = Get(name);

            T result;
            if (!TryGetValue(value, out result))
            {
                // A value that is present but fails to convert lands here. Unsupported types throw
                // earlier, from TryGetValue.
                throw new SettingsParserException(
                    string.Format("The setting '{0}' is not of the specified type '{1}'.", name, typeof(T)));
            }

            return result;
        }

        /// <summary>
        /// Get a setting as the given type. If the setting does not exist, returns the default value.
        /// </summary>
        /// <param name="defaultValue">The value to return if the setting is not found.</param>
        public T GetSetting<T>(string name, T defaultValue)
        {
            // The default covers only a missing key. A present value of the wrong type still
            // throws.
            return HasSetting(name) ? GetSetting<T>(name) : defaultValue;
        }

        /* --------------------- *
         * BEGIN PRIVATE METHODS *
         * --------------------- */

        // Calls the appropriate Try* method to get a setting as the given type.
        private bool TryGetValue<T>(string value, out T result)
        {
            bool success;

            Type type = typeof(T);

            if (type == typeof(bool))
            {
                bool boolValue;
                success = TryGetBool(value, out boolValue);
                // A generic T cannot be cast from bool directly, so the value goes through object.
                result = (T)(object)boolValue;
            }
            else if (type == typeof(int))
            {
                int intValue;
                success = TryGetInt(value, out intValue);
                result = (T)(object)intValue;
            }
            else if (type == typeof(float))
            {
                float floatValue;
                success = TryGetFloat(value, out floatValue);
                result = (T)(object)floatValue;
            }
            else if (type == typeof(string))
            {
                string stringValue;
                success = TryGetString(value, out stringValue);
                result = (T)(object)stringValue;
            }
            else if (type.IsAssignableFrom(typeof(List<string>)))
            {
                List<string> listOfStrings;
                success = TryGetStrings(value, out listOfStrings);
                result = (T)(object)listOfStrings;
            }
            else if (type.IsEnum)
            {
                success = TryGetEnum(value, out result);
            }
            else
            {
                throw new SettingsParserException(string.Format("A setting of type '{0}' is not supported.", type));
            }

            return success;
        }

        private bool TryGetBool(string value, out bool result)
        {
            result = false;
            // Accepts true/false/1/0 in any letter case. Anything else fails and leaves result
            // false.
            value = value.ToLower();

            if (value == "true" || value == "1")
            {
                result = true;
                return true;
            }

            if (value == "false" || value == "0")
            {
                return true;
            }

            return false;
        }

        private bool TryGetInt(string value, out int result)
        {
            // Parsed with the current culture. Float values use the invariant culture, so the
            // decimal separator is always a dot.
            if (Int32.TryParse(value, out result))
            {
                return true;
            }

            return false;
        }

        private bool TryGetFloat(string value, out float result)
        {
            if (Single.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result))
            {
                return true;
            }

            return false;
        }

        private bool TryGetString(string value, out string result)
        {
            // Never fails. Spaces after the first separator stay part of the value.
            result = value;
            return true;
        }

        private bool TryGetStrings(string value, out List<string> result)
        {
            // "key " gives an empty value and an empty list. "a||b" gives three items, the middle
            // one empty.
            if (String.IsNullOrEmpty(value))
            {
                result = new List<string>();
            }
            else
            {
                result = new List<string>(value.Split('|'));
            }

            return true;
        }

        private bool TryGetEnum<T>(string value, out T result)
        {
            result = default(T);

            // IsDefined with a string matches member names exactly, case included. Numeric text is
            // rejected.
            if (Enum.IsDefined(typeof(T), value))
            {
                result = (T)Enum.Parse(typeof(T), value, ignoreCase: true);
                return true;
            }

            return false;
        }

        private void EnsureSettingsInitialized()
        {
            if (_settings == null)
            {
                throw new SettingsParserException("Settings were not initialized. Set the Text property to do so.");
            }
        }

        private void ValidateSettingsText(string text)
        {
            if (String.IsNullOrEmpty(text))
            {
                throw new SettingsParserException("Settings text is invalid! Please set the Text property to a valid value.");
            }
        }

        private string Get(string name)
        {
            EnsureSettingsInitialized();

            if (_settings.ContainsKey(name))
            {
                return _settings[name];
            }

            throw new SettingsParserException(string.Format("No setting found in settings text: {0}", name));
        }

        private void ParseSettingsText()
        {
            ValidateSettingsText(_text);

            _settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            using (var stringReader = new StringReader(_text))
            {
                string line;

                while ((line = stringReader.ReadLine()) != null)
                {
                    // Ignore comments.
                    if (line.StartsWith("//"))
                    {
                        // Only lines whose very first characters are // count. An indented comment
                        // is read as a setting.
                        continue;
                    }

                    // Ignore blank lines.
                    if (line.Length <= 0)
                    {
                        // A line of only spaces passes this check and is stored under an empty
                        // key.
                        continue;
                    }

                    // Split the lines into name value pairs.
                    var args = line.Split(new[] { ' ' }, 2);

                    // Splits at the first space only, so "title A B" gives key "title" and value
                    // "A B". A line with no space is rejected.
                    if (args.Length == 2)
                    {
                        // OK, this is a setting.
                        _settings[args[0].ToLower()] = args[1];
                    }
                    else
                    {
                        // Lines already read stay in the dictionary, so the settings are left
                        // partly filled.
                        throw new SettingsParserException(string.Format("Bad line in settings text: '{0}'", line));
                    }
                }
            }
        }
    }
}
