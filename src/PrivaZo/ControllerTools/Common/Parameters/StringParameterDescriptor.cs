/*
 * Describes a string parameter with inclusive length bounds and creates the StringParameter that
 * stores its value. It checks either the bounds themselves or a stored value against them, where
 * null means valid.
 */
using System;

namespace PrivaZo.ControllerTools.Common.Parameters
{
    public class StringParameterDescriptor : ControllerParameterDescriptor
    {
        public int MinimumLength { get; set; }
        public int MaximumLength { get; set; }

        public StringParameterDescriptor(uint id, string name) : base(ParameterType.String, id, name)
        {
            MinimumLength = 0;
            MaximumLength = Int32.MaxValue;
        }

        public string Validate(StringParameter parameter)
        {
            var sp = parameter.Value as String;
            if(parameter.ValueError)
                return "Unable to retrieve/set value";
            if(sp == null)
                return "String is null";
            // Both bounds are inclusive. For example, with MinimumLength 2 and MaximumLength 4,
            // "abc" (length 3) returns null.
            if (sp.Length >= MinimumLength && sp.Length <= MaximumLength)
                return null;
            return String.Empty;
        }

        /// <summary>
        /// A parameter that is not a StringParameter throws instead of returning a message.
        /// </summary>
        public override string Validate(ControllerParameter parameter)
        {
            if (!(parameter is StringParameter)) throw new ArgumentException("Incorrect parameter type for validation.");
            return Validate((StringParameter)parameter);
        }

        /// <summary>
        /// Checks only the descriptor's own bounds, not a value; the defaults 0 and Int32.MaxValue
        /// pass.
        /// </summary>
        public override string Validate()
        {
            if (MinimumLength > MaximumLength)
                return "MinimumLength cannot be greater than MaximumLength";
            return null;
        }

        public override ControllerParameter CreateStoreInstance()
        {
            return new StringParameter(this);
        }
    }
}
