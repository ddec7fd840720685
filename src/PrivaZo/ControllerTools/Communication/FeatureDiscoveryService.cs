/*
 * Asks a device whether it supports a feature by sending a feature query over one connection and
 * blocking until the response arrives or the timeout elapses. Initialize must run before
 * CheckForFeature because it subscribes the receive handler. Without it, every query waits the
 * full timeout and returns null. The handler stores the latest response in a field and signals an
 * event that CheckForFeature waits on, so queries on one instance share that state.
 */
using System;
using System.Threading;

using PrivaZo.ControllerTools.Common.Device;

using NLog;

namespace PrivaZo.ControllerTools.Communication
{
    public class FeatureDiscoveryService
    {
        private static readonly Logger Log = LogManager.GetLogger("FeatureDiscoveryService");

        private readonly IDeviceConnection connection;

        private ReceivedPacket responsePacket;

        private ManualResetEventSlim receiveEvent;

        public int RecieveTimeout { get; set; }

        public class DeviceFeature
        {
            public const ushort ParameterOperations = 1;
            public const ushort ParameterVerifcation = 2;
            public const ushort ParameterDiscovery = 3;

            public const ushort Logging = 3;
            public const ushort LoggingDiscovery = 4;
        }

        public FeatureDiscoveryService(IDeviceConnection connection)
        {
            this.connection = connection;
            this.responsePacket = null;
            this.receiveEvent = new ManualResetEventSlim();
            // Default wait of one second for a response.
            RecieveTimeout = 1000;
        }

        public void Initialize()
        {
            connection.PacketReceived += this.ConnectionOnPacketReceived;
        }

        private void ConnectionOnPacketReceived(IDeviceConnection device, PacketReceivedEventArgs packetReceivedEventArgs)
        {
            // Ignores packets raised for any connection other than the one this service was built
            // with.
            if (device != connection)
            {
                return;
            }

            if (packetReceivedEventArgs.ReceivedPacket.Packet.Type == PacketType.FeatureQueryResponse)
            {
                responsePacket = packetReceivedEventArgs.ReceivedPacket;
                if (receiveEvent != null)
                {
                    this.receiveEvent.Set();
                }
            }
        }

        /// <summary>
        /// Returns the support byte parsed from the response, or null when the send fails, the wait
        /// times out, or the response names a different feature.
        /// </summary>
        public byte? CheckForFeature(UInt16 feature)
        {
            // Clears a signal left by an earlier response so the wait below ends only on a new
            // one.
            if (receiveEvent.IsSet)
            {
                this.receiveEvent.Reset();
            }

            FeatureQueryFormatter request;
            request = new FeatureQueryFormatter();
            request.CreatePacket(connection.Address);

            request.SetData(feature);

            request.CompletePacket();

            Packet packet = request.Packet;

            if (connection.Send(packet))
            {
                if (receiveEvent.Wait(RecieveTimeout))
                {
                    if (responsePacket == null)
                    {
                        Log.Error("responsePacket unexected value - null");
                        return null;
                    }

                    // Rejects a response for another feature. For example, querying feature 2 and
                    // receiving the answer for feature 1 returns null.
                    if (FeatureResponseParser.GetRequestedFeature(responsePacket.Packet) != feature)
                    {
                        Log.Error("Response sent for the wrong packet");
                        return null;
                    }

                    Log.Debug("Timeout complete, response received");
                    // Resets after a successful read so the next query starts unsignalled.
                    receiveEvent.Reset();
                    return FeatureResponseParser.GetSupportResult(responsePacket.Packet);
                }
                else
                {
                    Log.Error("The response was not received in the allowed timeout");
                    return null;
                }
            }
            else
            {
                Log.Error("The packet was not sent");
                return null;
            }
        }
    }
}
