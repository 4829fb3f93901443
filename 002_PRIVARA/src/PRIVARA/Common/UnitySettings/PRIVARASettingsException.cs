/*
 * Defines a serializable exception type for settings errors, with constructors for no message, a
 * message, or a message plus the inner exception that caused it.
 */
using System;

namespace PRIVARA.Common.UnitySettings
{
    [Serializable]
    public class PRIVARASettingsException : Exception
    {
        public PRIVARASettingsException() { }

        public PRIVARASettingsException(string message) : base(message) { }

        public PRIVARASettingsException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Serialization constructor used by the runtime to rebuild the exception from stored data.
        /// </summary>
        protected PRIVARASettingsException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
