/*
 * Holds FSM's verbose-logging switch: the value is read once from PRIVARASettings under
 * "FSMVerboseLogging" and cached, falling back to VerboseLoggingDefault when that lookup throws
 * ArgumentException or SettingsParserException.
 */
using System;
using PRIVARA.Common.UnitySettings;

namespace PRIVARA.Common.UnityHelpers.FSM
{
    public class Settings
    {
        const string FSM_VERBOSE_LOGGING = "FSMVerboseLogging";
        /// <summary>
        /// Null means not yet loaded; assigning VerboseLogging sets it directly and skips the
        /// lookup.
        /// </summary>
        static private bool? _verboseLogging;

        /// <summary>
        /// Consulted only while the cache is still empty, so changing it after the first read has
        /// no effect.
        /// </summary>
        public static bool VerboseLoggingDefault = false;

        public static bool VerboseLogging
        {
            get
            {
                if (_verboseLogging == null)
                {
                    try
                    {
                        _verboseLogging = PRIVARASettings.Get<bool>(FSM_VERBOSE_LOGGING);
                    }
                    catch (ArgumentException)
                    {
                        _verboseLogging = VerboseLoggingDefault;
                    }
                    catch (SettingsParserException)
                    {
                        _verboseLogging = VerboseLoggingDefault;
                    }
                }
                return _verboseLogging.Value;
            }
            set
            {
                _verboseLogging = value;
            }
        }
    }
}
