/*
 * Live data result for an unrecognized parameter id; it displays, for example, "Unrecognized
 * parameter 42".
 */
namespace PrivaZo.ControllerTools.Models
{
    public class LiveDataInvalidParameterResult : LiveDataPointResult
    {
        public override string FormatForDisplay()
        {
            return string.Format("Unrecognized parameter {0}", ParameterId);
        }
    }
}
