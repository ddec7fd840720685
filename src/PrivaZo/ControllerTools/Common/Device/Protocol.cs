using System.Linq;

namespace PrivaZo.ControllerTools.Common.Device
{
    /// <summary>
    /// A protocol is the communication framework that determines how various information is transferred to and from a serial protocol
    /// </summary>
    public abstract class Protocol
    {
        /// <summary>
        /// The two identifier bytes are supplied by each concrete protocol.
        /// </summary>
        public abstract byte PacketId0 { get; protected set; }

        public abstract byte PacketId1 { get; protected set; }

        public const byte J1939MessageIndentifier = 0x00;

        /// <summary>
        /// Sixteen-byte key whose length the connect exchange relies on.
        /// ConnectResultCode.KeyValidationFailed reports a rejected key.
        /// </summary>
        public static readonly byte[] CONNECT_KEY = 
		{
		    0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
		};
    }
}
