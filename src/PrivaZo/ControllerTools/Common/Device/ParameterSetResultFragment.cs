/*
 * Holds one three-byte entry of a set reply: a parameter ID and its result code, both null until
 * filled.
 */
namespace PrivaZo.ControllerTools.Common.Device
{
    public class ParameterSetResultFragment
    {
        public ParameterSetResultFragment()
        {
            this.ParameterId = null;
            this.ResultCode = null;
        }

        public ushort? ParameterId { get; set; }

        public byte? ResultCode { get; set; }
    }
}
