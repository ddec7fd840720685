/*
 * Switches a device connection between two serial baud rates. It first asks the controller to
 * change speed, then sets the host-side FTDI adapter to the same rate. Each request builds a speed
 * change packet and sends it. It then blocks until the packet handler sees a matching response or
 * the one second timeout passes. A failed request is retried once after a two second pause. The
 * handler and the request share the wait event, the watched connection and the last response, so
 * one instance serves one request at a time. Callers get separate flags for the controller side
 * and the host side.
 */
using System.Threading;

using ControllerTools.Common.Device;
using ControllerTools.Communication;
using NLog;

namespace ControllerTools.Presenters
{
    internal class SpeedChange
    {
        private readonly ManualResetEventSlim receiveEvent;
        /// <summary>
        /// Last speed change response accepted by the handler; read only after the wait succeeds.
        /// </summary>
        private Packet receivedPacket;
        private const uint SpeedChangeDefaultBaud = 115200;
        private const uint SpeedChangeHighBaud = 3000000;
        /// <summary>
        /// Pause in milliseconds before the single retry of a failed request.
        /// </summary>
        private const int ControllerRxBufferClearTimeMS = 2000;
        /// <summary>
        /// Connection whose replies the handler accepts; packets from any other connection are
        /// ignored.
        /// </summary>
        private IDeviceConnection responseConnection;
        private static readonly Logger Log = LogManager.GetLogger("SpeedChange");
        /// <summary>
        /// Milliseconds RequestSpeedChange waits for the controller's reply before giving up.
        /// </summary>
        readonly int PacketResponseTimeout = 1000;

        public SpeedChange()
        {
            receiveEvent = new ManualResetEventSlim();
        }

        /// <summary>
        /// The controller is asked first, while the host is still at the current baud, so the host
        /// can read the reply. Only after the controller agrees is the host adapter switched to
        /// 3000000. controllerSpeedIncreased is false only if both attempts failed.
        /// PCSpeedIncreased is true only when both sides changed.
        /// </summary>
        public void SpeedUp(IDeviceConnection currentConnection, out bool PCSpeedIncreased, out bool controllerSpeedIncreased)
        {
            controllerSpeedIncreased = true;
            PCSpeedIncreased = false;

            if (!RequestSpeedChange(currentConnection, SpeedChangeHighBaud))
            {
                Thread.Sleep(ControllerRxBufferClearTimeMS);
                if (!RequestSpeedChange(currentConnection, SpeedChangeHighBaud))
                {
                    Log.Error("Failed to set speed to {0}", SpeedChangeHighBaud);
                    controllerSpeedIncreased = false;
                }
            }

            //Something happened while requesting speed change.
            if (!controllerSpeedIncreased)
                return;

            if (!ChangeSpeed(currentConnection, SpeedChangeHighBaud))
            {
                Log.Error("Failed to set local speed to {0}", SpeedChangeHighBaud);
                return;
            }

            PCSpeedIncreased = true;
        }

        /// <summary>
        /// Follows SpeedUp's order and single retry, targeting 115200. Here the host adapter is set
        /// to 115200 even when both controller requests failed, so PCSpeedDecreased can be true
        /// while controllerSpeedDecreased is false.
        /// </summary>
        public void SlowDown(IDeviceConnection currentConnection, out bool PCSpeedDecreased, out bool controllerSpeedDecreased)
        {
            controllerSpeedDecreased = true;
            PCSpeedDecreased = false;

            if (!RequestSpeedChange(currentConnection, SpeedChangeDefaultBaud))
            {
                Thread.Sleep(ControllerRxBufferClearTimeMS);
                if (!RequestSpeedChange(currentConnection, SpeedChangeDefaultBaud))
                {
                    Log.Error("Failed to set speed to {0}", SpeedChangeDefaultBaud);
                    controllerSpeedDecreased = false;
                }
            }

            if (!ChangeSpeed(currentConnection, SpeedChangeDefaultBaud))
            {
                Log.Error("Failed to set local speed to {0}", SpeedChangeDefaultBaud);
                return;
            }


            PCSpeedDecreased = true;
        }

        /// <summary>
        /// Begins the speed change sequence for the ControllerTools.
        /// </summary>
        /// <remarks>WARNING: THIS IS A BRICK THE CONTROLLER KIND OF OPERATION</remarks>
        private bool RequestSpeedChange(IDeviceConnection currentConnection, uint speed)
        {
            // The packet is addressed to the connection's device and carries the target baud as
            // its data.
            var speedChangeFormatter = new SpeedChangeFormatter();
            bool didSpeedChange = false;

            speedChangeFormatter.CreatePacket(currentConnection.Address);
            speedChangeFormatter.AddData(speed);
            speedChangeFormatter.CompletePacket();

            // Set before subscribing so the handler knows which connection's replies to take.
            responseConnection = currentConnection;
            // The handler is subscribed and the event reset before sending, so a fast reply is not
            // missed and a signal left over from an earlier request cannot end this wait.
            currentConnection.PacketReceived += Connection_PacketReceived;
            receiveEvent.Reset();
            currentConnection.Send(speedChangeFormatter.Packet);
            // The handler is detached on both the timeout path and the reply path, so it never
            // stays attached to the connection.
            if (!receiveEvent.Wait(PacketResponseTimeout))
            {
                currentConnection.PacketReceived -= Connection_PacketReceived;
                return false;
            }
            currentConnection.PacketReceived -= Connection_PacketReceived;

            //Check the result reported by the controller.
            if (SpeedChangeResultParser.GetResult(receivedPacket))
            {
                didSpeedChange = true;
            }

            return didSpeedChange;

        }

        /// <summary>
        /// Sets the baud on the FTDI adapter behind the connection. The connection must be a
        /// UsbDeviceConnection, or the cast throws InvalidCastException. Returns true only for
        /// FT_OK.
        /// </summary>
        private bool ChangeSpeed(IDeviceConnection currentConnection, uint speed)
        {
            bool setSpeedSuccess = false;

            var fStatus = ((UsbDeviceConnection) currentConnection).Ftdi.SetBaudRate(speed);
            if (fStatus == FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
            {
                setSpeedSuccess = true;
                Log.Info("Speed set to {0}", speed);
            }
            return setSpeedSuccess;
        }

        /// <summary>
        /// Runs on whichever thread raises PacketReceived. It keeps only SPEED_CHANGE_RESPONSE
        /// packets from the watched connection, stores the packet, then wakes the waiting request.
        /// </summary>
        private void Connection_PacketReceived(IDeviceConnection device, PacketReceivedEventArgs e)
        {

            if (device != responseConnection)
                return;

            if (e.ReceivedPacket.Packet.Type != PacketType.SPEED_CHANGE_RESPONSE) 
                return;

            receivedPacket = e.ReceivedPacket.Packet;
            receiveEvent.Set();
        }

    }
}
