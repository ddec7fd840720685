/*
 * Live data result for a successful read. The display text comes from the parameter's own
 * GetValueString, so Parameter must be set before the result is displayed.
 */
using PrivaZo.ControllerTools.Common.Parameters;

namespace PrivaZo.ControllerTools.Models
{
    public class LiveDataSuccessfulRead : LiveDataPointResult
    {
        public ControllerParameter Parameter { get; set; }

        public override string FormatForDisplay()
        {
            return Parameter.GetValueString();
        }
    }
}
