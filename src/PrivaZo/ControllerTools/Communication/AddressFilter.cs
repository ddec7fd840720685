using NLog;

namespace PrivaZo.ControllerTools.Communication
{
    /// <summary>
    /// Packet filter to route packets to only the specified slave device address
    /// </summary>
    public class AddressFilter : IPacketFilter
    {
        /// <summary>
        /// The base constructor for the AddressFilter class
        /// </summary>
        /// <param name="address"></param>
        public AddressFilter(byte address)
        {
            Address = address;
        }

        /// <summary>
        /// Property accessor for exposing the slave addres for the filter
        /// </summary>
        public byte Address { get; private set; }

        /// <summary>
        /// Filter route method that matches the address
        /// </summary>
        /// <param name="packet">packet being evaluated by the filter</param>
        /// <returns>true if packet should be routed</returns>
        public bool Apply(Common.Device.Packet packet)
        {
            // Matches on the packet's source address only, not its destination.
            return packet.SourceAddress == Address;
        }
    }
}
