namespace PrivaZo.ControllerTools
{
    /// <summary>
    /// Common storage for the keys used in the WinFormsMVP application state
    /// object to ensure there isn't a mismatch in the key names.
    /// </summary>
    public static class ApplicationStateKeys
    {
        /// <summary>
        /// The stored key text differs from the constant name; change it only together with every
        /// reader of the state.
        /// </summary>
        public const string CurrentConnection = "ActiveConnection";

        public const string ExportParameters = "ExportParameters";

        public const string ImportParameters = "ImportParameters";
    }
}
