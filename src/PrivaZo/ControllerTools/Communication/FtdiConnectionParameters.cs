/*
 * Holds FTDI-specific settings on top of the base timeout. The FTDI manager's Connect picks the
 * repository device whose address equals SourceAddress.
 */
namespace PrivaZo.ControllerTools.Communication
{
    public class FtdiConnectionParameters : ConnectionParameters
    {
        public string SerialNumber { get; set; }

        public string DeviceName { get; set; }

        public int SourceAddress { get; set; }
    }
}
