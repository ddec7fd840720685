using System.Diagnostics.CodeAnalysis;

namespace PrivaZo.ControllerTools.Parameters {
    [ExcludeFromCodeCoverage]
    public sealed class ParameterAttributes
    {
        /// <summary>
        /// Name of the element node carrying a configuration parameter.
        /// </summary>
        public const string NodeName = "parameter";

        /// <summary>
        /// Attribute holding the parameter number, written with invariant culture and read back as
        /// a ushort.
        /// </summary>
        public const string Id = "id";

        /// <summary>
        /// Attribute to contain the parameter value in XML format.
        /// </summary>
        public const string Value = "value";
    }
}
