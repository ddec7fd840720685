using System;

namespace ControllerTools
{
    /// <summary>
    /// Describes the keys used to store values in the application state.
    /// </summary>
    public static class ApplicationStateKeys
    {
        /// <summary>
        /// These values are lookup keys; two of them differ from their constant names, so stored
        /// state is read by the string value, not by the name.
        /// </summary>
        public const String CurrentConnection           = "ActiveConnection";
        public const String ExportParameters            = "ExportParameters";
        public const String ImportParameters            = "ImportParameters";
        public const String CurrentConnectionRepository = "ActiveConnectionRepository";
        public const String CurrentConfiguration        = "CurrentConfiguration";
    }
}
