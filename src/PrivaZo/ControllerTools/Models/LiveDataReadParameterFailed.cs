/*
 * Live data result for a failed read. It displays the byte result code in decimal, for example
 * "Read Failed 3".
 */
namespace PrivaZo.ControllerTools.Models
{
    public class LiveDataReadParameterFailed : LiveDataPointResult
    {
        public byte ResultCode { get; set; }

        public override string FormatForDisplay()
        {
            return string.Format("Read Failed {0}", ResultCode);
        }
    }
}
