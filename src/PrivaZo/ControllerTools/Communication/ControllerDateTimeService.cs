using System;
using System.Threading;
using PrivaZo.ControllerTools.Common.Device;


namespace PrivaZo.ControllerTools.Communication
{
    /// <summary>
    /// This class will handle sending the requesting to set or get the current controller date and time.
    /// </summary>
    public class ControllerDateTimeService
    {
        /// <summary>
        /// Respond timeout in ms.
        /// </summary>
        public const int DefaultResponseTimeout = 5000;

        /// <summary>
        /// The communications connection instance that this service class will
        /// utilize to get or set the controller date/time.
        /// </summary>
        private IDeviceConnection deviceConnection;

        /// <summary>
        /// This field contains the packet received if the parameter read response is received.
        /// </summary>
        private ReceivedPacket parameterResults;

        /// <summary>
        /// This field stores the results from the set packet response received.
        /// </summary>
        private ReceivedPacket setResults;

        /// <summary>
        /// The event handle that will be utilized to wait for the response.
        /// </summary>
        private ManualResetEventSlim receiveEvent;

        /// <summary>
        /// This event is signalled if the operation caused a negative acknowledgement, error response
        /// or failed to complete in the defined time.
        /// </summary>
        public event ControllerDateTimeEventHandler OperationFailed;

        /// <summary>
        /// Holds the controller's result code from the last set response that carried the date/time
        /// parameter. Reads never update it, and a timed-out set leaves the previous value.
        /// </summary>
        public byte? ResultCode { get; set; }

        /// <summary>
        /// This is the time to wait for a response from the hardware device.
        /// </summary>
        public int ResponseTimeout { get; set; }

        /// <summary>
        /// The constructor that is called.
        /// </summary>
        /// <param name="deviceConnection">The communications path to use for the communication with the hardware.</param>
        public ControllerDateTimeService(IDeviceConnection deviceConnection)
        {
            this.deviceConnection = deviceConnection;
            // The handler stays subscribed for the life of the connection, so this service remains
            // reachable as long as the connection is.
            deviceConnection.PacketReceived += this.DeviceConnectionOnPacketReceived;
            receiveEvent = new ManualResetEventSlim(false);
            ResponseTimeout = DefaultResponseTimeout;
        }

        /// <summary>
        /// The subscription registration for the asynchronous response packet received events.
        /// </summary>
        /// <param name="device">The device connection object that raised the event.</param>
        /// <param name="packetReceivedEventArgs">The event arguments containing the packet data.</param>
        private void DeviceConnectionOnPacketReceived(IDeviceConnection device, PacketReceivedEventArgs packetReceivedEventArgs)
        {
            // Packets from other connections are shared through the same event, so only those from
            // this connection count.
            if (device != deviceConnection)
            {
                return;
            }

            // determine which operation was in process - we dont care about the response anymore if we've timed out
            switch (packetReceivedEventArgs.ReceivedPacket.Packet.Type)
            {
                // Both response types signal the same event. A late response from a timed-out
                // request can therefore wake a later request of the other kind.
                case PacketType.ReadParameterResult:
                    parameterResults = packetReceivedEventArgs.ReceivedPacket;
                    receiveEvent.Set();
                    break;
                case PacketType.SetParameterResult:
                    setResults = packetReceivedEventArgs.ReceivedPacket;
                    receiveEvent.Set();
                    break;
            }
        }

        /// <summary>
        /// This will read the controller's current date/time and return it.
        /// </summary>
        /// <returns>The date and time the controller contains.</returns>
        public DateTime? ReadDateTime()
        {
            DateTime? returnValue;
            returnValue = null;

            var packetFormatter = new ParameterReadFormatter();

            packetFormatter.CreatePacket(deviceConnection.Address);
            packetFormatter.Add(DeviceConstants.DateTimeParameterId);
            packetFormatter.CompletePacket();

            // Reset before sending so that a signal left from an earlier exchange cannot satisfy
            // this wait.
            parameterResults = null;
            receiveEvent.Reset();
            if (deviceConnection.Send(packetFormatter.Packet))
            {
                if (!receiveEvent.Wait(ResponseTimeout))
                {
                    // the response wasn't received in time
                    OperationFailed?.Invoke(this, new ControllerDateTimeEventArgs(ControllerDateTimeEventArgs.OperationType.ReadDateTime, null));
                    return null;
                }
                // The result field is cleared before each send, so a packet from an earlier
                // read is not parsed here.
                if (parameterResults != null)
                {
                    int offset = 0;
                    var parsed = ParameterReadParser.GetParameterResults(parameterResults.Packet, ref offset);

                    foreach (ParameterReadResultFragment result in parsed)
                    {
                        if (result.ParameterId != DeviceConstants.DateTimeParameterId)
                        {
                            continue;
                        }

                        // The date/time value must be exactly seven bytes with a zero result code;
                        // anything else is reported as a failure.
                        if (result.ResultCode != 0 || result.ValueLength != 7)
                        {
                            OperationFailed?.Invoke(this, new ControllerDateTimeEventArgs(ControllerDateTimeEventArgs.OperationType.ReadDateTime, null));
                            break;
                        }

                        byte[] timeArray = result.Value;

                        // The year byte is an offset from 2000, so a byte of 24 gives the year
                        // 2024. The seventh byte is not used.
                        int year = timeArray[0] + 2000;
                        byte month = timeArray[1];
                        byte day = timeArray[2];
                        byte hour = timeArray[3];
                        byte minute = timeArray[4];
                        byte second = timeArray[5];

                        try
                        {
                            // The month byte is zero-based, so 0 means January and 11 means
                            // December.
                            var output = new DateTime(year, month + 1, day, hour, minute, second);
                            returnValue = output;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            returnValue = null;
                        }
                    }
                }
                else
                {
                    returnValue = null;
                }
            }

            // Null when the send fails, no matching parameter is found, or parsing fails.
            return returnValue;
        }

        /// <summary>
        /// This method will set the controller's date and time to the value that is passed to it.
        /// </summary>
        /// <param name="value">The date and time to be assigned to the controller.</param>
        /// <returns>True indicates that the operation was successful, false indicates a failure occured.</returns>
        public bool SetDateTime(DateTime value)
        {
            bool returnValue = false;

            var packetFormatter = new ParameterSetFormatter();

            packetFormatter.CreatePacket(deviceConnection.Address);
            packetFormatter.Add(DeviceConstants.DateTimeParameterId, value);
            packetFormatter.CompletePacket();

            // Reset before sending, for the same reason as in ReadDateTime.
            setResults = null;
            receiveEvent.Reset();
            if (deviceConnection.Send(packetFormatter.Packet))
            {
                if (!receiveEvent.Wait(ResponseTimeout))
                {
                    // the response wasn't received in time
                    OperationFailed?.Invoke(this, new ControllerDateTimeEventArgs(ControllerDateTimeEventArgs.OperationType.SetDateTime, null));
                    return false;
                }

                if (setResults != null)
                {
                    int offset = 0;
                    var parsed = ParameterSetParser.GetParameterResults(setResults.Packet, ref offset);

                    foreach (ParameterSetResultFragment result in parsed)
                    {
                        if (result.ParameterId != DeviceConstants.DateTimeParameterId)
                        {
                            continue;
                        }

                        // Recorded before the check so that callers can see the failing code.
                        ResultCode = result.ResultCode;

                        if (result.ResultCode != 0)
                        {
                            OperationFailed?.Invoke(this, new ControllerDateTimeEventArgs(ControllerDateTimeEventArgs.OperationType.SetDateTime, null));
                            break;
                        }

                        returnValue = true;
                    }
                }
                else
                {
                    returnValue = false;
                }
            }

            // Stays false unless a date/time fragment with result code 0 was found.
            return returnValue;
        }
    }
}
