/*
 * Defines the exception SettingsParser throws when settings text is empty or malformed, a setting
 * is missing, or a value cannot be read as the requested type.
 */
using System;

namespace PRIVARA.Common.UnitySettings
{
    [Serializable]
    public class SettingsParserException : Exception
    {
        public SettingsParserException() { }

        public SettingsParserException(string message) : base(message) { }

        public SettingsParserException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Restores a serialized instance.
        /// </summary>
        protected SettingsParserException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
