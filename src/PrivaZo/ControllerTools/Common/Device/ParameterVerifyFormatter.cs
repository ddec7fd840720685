/*
 * A formatter with an empty constructor and a CreatePacket that assigns nothing.
 */
namespace PrivaZo.ControllerTools.Common.Device
{
    public class ParameterVerifyFormatter : PacketFormatter
    {
        public ParameterVerifyFormatter()
        {
        }

        public override void CreatePacket(byte address)
        {
        }
    }
}
