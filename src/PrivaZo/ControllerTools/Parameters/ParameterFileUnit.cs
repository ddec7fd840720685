/*
 * One parameter entry, pairing a numeric id with its text value.
 */
namespace PrivaZo.ControllerTools.Parameters {
    public class ParameterFileUnit {
        public ParameterFileUnit() { }

        public ushort? Parameter { get; set; }

        public string Value { get; set; }
    }
}
