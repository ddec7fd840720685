using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace PrivaZo.ControllerTools.Parameters {

    [ExcludeFromCodeCoverage]
    public static class ParameterRootAttributes {
        /// <summary>
        /// The reader treats the first element with this name anywhere in the document as the root.
        /// </summary>
        public const string NodeName = "parameters";

        ///<summary>
        /// String version of when the file was generated. 
        ///</summary>
        public const string Generated = "generated";

        /// <summary>
        /// The attribute is named "configuration" and holds the configuration id GUID in braces.
        /// </summary>
        public const string Signature = "configuration";


        /// <summary>
        /// Optional "name" attribute, used to identify the source of the configuration or options set this
        /// file represents.
        /// </summary>
        public const string  Name = "name";

        public static ReadOnlyCollection<string> ValidAttributes = new ReadOnlyCollection<string>(new[] {Generated, Signature, Name});
    }
}
