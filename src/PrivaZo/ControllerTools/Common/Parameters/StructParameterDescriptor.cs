/*
 * Describes a struct parameter as an ordered list of element descriptors. CreateStoreInstance
 * builds a StructParameter with one child per descriptor. Validate walks a stored struct, pairing
 * element i with descriptor i, and returns the first non-empty message.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrivaZo.ControllerTools.Common.Parameters
{
    public class StructParameterDescriptor : ControllerParameterDescriptor
    {
        /// <summary>
        /// Order matters, because element i here validates and creates element i of the
        /// StructParameter.
        /// </summary>
        public IList<ControllerParameterDescriptor> Elements { get; set; }

        public StructParameterDescriptor(uint id, string name) : base(ParameterType.Struct, id, name)
        {
            Elements = new List<ControllerParameterDescriptor>();
        }

        public override ControllerParameter CreateStoreInstance()
        {
            return new StructParameter(this);
        }

        /// <summary>
        /// No checks of its own; the element descriptors' own Validate() is not called here.
        /// </summary>
        public override string Validate()
        {
            return null;
        }

        private string Validate(StructParameter parameter)
        {
            if(parameter.ValueError)
                return "Unable to retrieve/set value";

            var plist = parameter.Elements;
            // A count mismatch throws instead of returning a message, since pairing by index would
            // then not line up.
            if(Elements.Count != plist.Count)
                throw new ArgumentException("The struct parameter elements do not match the struct descriptor elements.");

            for (int i = 0; i < Elements.Count(); i++)
            {
                var result = Elements[i].Validate(plist[i]);
                // A null or empty result counts as passing, so only a non-empty message stops the
                // loop.
                if (!String.IsNullOrEmpty(result))
                    return result;
            }

            return null;
        }

        public override string Validate(ControllerParameter parameter)
        {
            var sp = parameter as StructParameter;
            if (sp != null)
                return Validate(sp);
            throw new ArgumentException("Can only process StructParameter types", "parameter");
        }
    }
}
