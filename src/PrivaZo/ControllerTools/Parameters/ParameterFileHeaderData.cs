/*
 * Holds the root-element details of a parameter file: its creation time, name and signature.
 */
using System;

namespace PrivaZo.ControllerTools.Parameters {
    public class ParameterFileHeaderData {
        public ParameterFileHeaderData() { }

        public DateTime? Created { get; set; }

        public string Name { get; set; }

        public Guid? Signature { get; set; }
    }
}
