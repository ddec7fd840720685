/*
 * Wraps an incoming Packet created with type 0. When ReceiveComplete is called it records the
 * local time, and Received stays null until then.
 */
using System;

namespace PrivaZo.ControllerTools.Common.Device
{
    public class ReceivedPacket
    {
        public ReceivedPacket()
        {
            this.Packet = new Packet(0);
        }

        public Packet Packet { get; protected set; }

        private DateTime? receivedTimeStamp;
        public DateTime? Received
        {
            get
            {
                return this.receivedTimeStamp;
            }
        }

        public void ReceiveComplete()
        {
            this.receivedTimeStamp = DateTime.Now;
        }
    }
}
