/*
 * Describes a problem found with one parameter: its id, a description and its node hierarchy.
 */
namespace PrivaZo.ControllerTools.Parameters {
    public class ParameterFileWarning {
        public string ParameterId { get; set; }

        public string Description { get; set; }

        public string NodeHeirarchy { get; set; }

        public ParameterFileWarning() { }
    }
}
