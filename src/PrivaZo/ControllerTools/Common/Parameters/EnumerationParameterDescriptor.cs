/*
 * Describes an enumeration parameter as a list of named options over a base descriptor, checks
 * that the list is usable, and builds EnumerationParameter instances preset to the first option.
 * Validate() checks the descriptor itself, while Validate(ControllerParameter) checks a live value
 * against the options.
 */
using System.Collections.Generic;
using System.Linq;

namespace PrivaZo.ControllerTools.Common.Parameters
{
    /// <summary>
    /// Descriptor for enumeration parameter
    /// </summary>
    public class EnumerationParameterDescriptor : ControllerParameterDescriptor
    {
        /// <inheritdoc />
        public EnumerationParameterDescriptor(uint id, string name) : base(ParameterType.Enumeration, id, name)
        {
            // Starts empty, so Validate() reports an error and CreateStoreInstance fails until at
            // least one option is added.
            AllowedValues = new List<EnumerationParameterOption>();
        }

        /// <inheritdoc />
        public override string Validate(ControllerParameter parameter)
        {
            if (parameter is EnumerationParameter)
            {
                return Validate((EnumerationParameter) parameter);
            }

            // Any other parameter type, null included, gets an exception rather than an error
            // string.
            throw new System.InvalidOperationException(
                $"Cannot validate instance of provided type ({parameter?.GetType().FullName ?? "null"})");
        }

        private string Validate(EnumerationParameter parameter)
        {
            if (parameter.ValueError)
            {
                return "Unable to retrieve/set value";
            }

            foreach (var section in AllowedValues)
            {
                // Uses object Equals, so a match needs the option's Value boxed as the same type
                // EnumerationParameter.Value returns (Int64 or UInt64); an option holding Int32 5
                // does not equal Int64 5.
                if (parameter.Value.Equals(section.Value))
                {
                    return null;
                }
            }

            return "Value outside specified range";
        }

        /// <inheritdoc />
        public override string Validate()
        {
            if (AllowedValues.Count == 0)
            {
                return "Must have at least one value";
            }
            if (!CheckForDuplicateNames())
            {
                return "All value names must be unique";
            }
            return null;
        }

        private bool CheckForDuplicateNames()
        {
            // A HashSet drops repeated names, so its count falls below the list count when a name
            // repeats, e.g. options named A, B, A give 2 versus 3.
            var helper = new HashSet<string>(AllowedValues.Select(v => v.Name));
            return helper.Count == AllowedValues.Count;
        }

        /// <summary>
        /// Retrieves the underlying parameter type 
        /// </summary>
        public ControllerParameterDescriptor BaseTypeDescriptor { get; set; }

        /// <summary>
        /// Set of allowed enum values
        /// </summary>
        public IList<EnumerationParameterOption> AllowedValues { get; set; }

        /// <summary>
        /// Creates an instance that can be added to a Parameter Store
        /// </summary>
        /// <returns>A new EnumerationParameter set to the first allowed value</returns>
        public override ControllerParameter CreateStoreInstance()
        {
            // EnumerationParameter's constructor builds its underlying value holder from
            // BaseTypeDescriptor, so it must be set first.
            if (BaseTypeDescriptor == null)
            {
                throw new System.InvalidOperationException("Must assign the base type descriptor first.");
            }
            // Indexing the first option throws when AllowedValues is empty; assigning Value passes
            // it to the underlying parameter and selects the matching option.
            var instance = new EnumerationParameter(this) {Value = AllowedValues[0].Value};
            return instance;
        }
    }
}
