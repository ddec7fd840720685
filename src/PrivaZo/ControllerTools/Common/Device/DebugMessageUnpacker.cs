using System.Text;

namespace PrivaZo.ControllerTools.Common.Device
{
    /// <summary>
    /// The payload of a DebugMessage packet is ASCII text, ended by the payload or a zero byte.
    /// </summary>
    public static class DebugMessageUnpacker
    {
        public static string GetMessage(Packet packet)
        {
            var payload = packet.GetPayload();
            var text = Encoding.ASCII.GetString(payload.Array, payload.Offset, payload.Count);
            var end = text.IndexOf('\0');
            return end < 0 ? text : text.Substring(0, end);
        }
    }
}
