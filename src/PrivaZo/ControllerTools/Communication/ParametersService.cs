/*
 * Sends a parameter write or read request over one device connection and blocks the caller until
 * the device replies or a timeout expires. Each call builds a packet with a formatter addressed to
 * connection.Address and sends it. It then waits on receiveEvent, which ConnectionOnPacketReceived
 * sets after storing the reply in resultsPacket. The reply is parsed into result fragments and
 * wrapped with a result code, and Status is advanced at each stage. resultsPacket and receiveEvent
 * hold a single reply for the whole instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using PrivaZo.ControllerTools.Common.Device;
using PrivaZo.ControllerTools.Common.Parameters;
using NLog;

namespace PrivaZo.ControllerTools.Communication
{
    /// <summary>
    /// Outcome of a parameter write. Result says how far the exchange got. Parameters is assigned
    /// only when a reply arrived, and it is null when parsing failed.
    /// </summary>
    public class ParameterSetOperationResults
    {
        public enum ResultCode
        {
            SendFailed,
            ReceiveTimeout,
            ParsingFailed,
            Success
        }

        public ResultCode Result { get; set; }
        public IList<ParameterSetResultFragment> Parameters { get; set; }
    }

    /// <summary>
    /// Outcome of a parameter read, filled the same way as the write result but with read
    /// fragments.
    /// </summary>
    public class ParameterReadOperationResults
    {
        public enum ResultCode
        {
            SendFailed,
            ReceiveTimeout,
            ParsingFailed,
            Success
        }

        public ResultCode Result { get; set; }
        public IList<ParameterReadResultFragment> Parameters { get; set; } 
    }

    public class ParametersService
    {
        /// <summary>
        /// Stage of the most recent call. On every path that sends, it moves from SendingRequest
        /// through WaitingForResult to Completed, with ReadingResult only when a reply arrived. It
        /// stays Inactive until the first call made with a non-null list.
        /// </summary>
        public enum ServiceStatus
        {
            Inactive,
            SendingRequest,
            WaitingForResult,
            ReadingResult,
            Completed
        }

        private static readonly Logger Log = LogManager.GetLogger("ParametersService");

        public const int DefaultReadTimeout = 5000; // 5 seconds in milliseconds
        public const int DefaultSetTimeout = 10000; // 10 seconds in milliseconds

        /// <summary>
        /// Once set by a reply, this event stays set until it is explicitly reset, so each
        /// operation clears it before sending.
        /// </summary>
        private readonly ManualResetEventSlim receiveEvent;
        private readonly IDeviceConnection connection;
        /// <summary>
        /// Latest SetParameterResult or ReadParameterResult packet from this connection. The
        /// receive handler writes it before signalling, so the packet is in place when Wait returns
        /// true.
        /// </summary>
        private ReceivedPacket resultsPacket;
        private BackgroundWorker serviceBackgroundWorker;

        /// <summary>
        /// Subscribes to PacketReceived right away, so replies are captured from construction
        /// onward, and applies the default timeouts.
        /// </summary>
        public ParametersService(IDeviceConnection connection)
        {
            receiveEvent = new ManualResetEventSlim(false);
            this.connection = connection;
            connection.PacketReceived += ConnectionOnPacketReceived;
            ReadTimeout = DefaultReadTimeout;
            SetTimeout = DefaultSetTimeout;
            Status = ServiceStatus.Inactive;
            serviceBackgroundWorker = new BackgroundWorker();
            serviceBackgroundWorker.DoWork += serviceBackgroundWorker_DoWork;
        }

        void serviceBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
        }
        /// <summary>
        /// Milliseconds passed to receiveEvent.Wait: with the defaults, a write waits up to 10000
        /// and a read up to 5000.
        /// </summary>
        public int ReadTimeout { get; set; }
        public int SetTimeout { get; set; }

        public ServiceStatus Status { get; set; }

        public ParameterSetOperationResults SetParameters(IList<ControllerParameter> parameters)
        {
            ParameterSetOperationResults parameterResults = null;
            // Resetting before sending means only a reply that arrives after this point ends the
            // wait. Without it, a reply left from an earlier call would make Wait return at once.
            if( receiveEvent.IsSet)
                receiveEvent.Reset();
            // A null list returns null without sending and leaves Status unchanged. An empty list
            // still sends a packet with no parameter entries.
            if (parameters != null)
            {
                parameterResults = new ParameterSetOperationResults();
                var packetFormatter = new ParameterSetFormatter();
                packetFormatter.CreatePacket(connection.Address);
                foreach (var parameter in parameters)
                {
                    packetFormatter.Add(parameter);
                }
                packetFormatter.CompletePacket();
                Status = ServiceStatus.SendingRequest;
                if (connection.Send(packetFormatter.Packet))
                {
                    Status = ServiceStatus.WaitingForResult;
                    // Blocks the calling thread for up to SetTimeout milliseconds until
                    // ConnectionOnPacketReceived signals a reply.
                    if (receiveEvent.Wait(SetTimeout))
                    {
                        Status = ServiceStatus.ReadingResult;
                        var index = 0;
                        // Result starts as Success and is downgraded below if the parser returns
                        // null; the parser reads from offset 0 of the stored reply.
                        parameterResults.Result = ParameterSetOperationResults.ResultCode.Success;
                        parameterResults.Parameters = ParameterSetParser.GetParameterResults(resultsPacket.Packet, ref index);
                        if (parameterResults.Parameters == null)
                            parameterResults.Result = ParameterSetOperationResults.ResultCode.ParsingFailed;
                        Status = ServiceStatus.Completed;
                    }
                    else
                    {
                        Log.Debug("SetParameters: Read timeout occurred");
                        parameterResults.Result = ParameterSetOperationResults.ResultCode.ReceiveTimeout;
                        Status = ServiceStatus.Completed;
                    }
                }
                else
                {
                    // A failed send skips the wait entirely, so Parameters stays null.
                    parameterResults.Result = ParameterSetOperationResults.ResultCode.SendFailed;
                    Status = ServiceStatus.Completed;
                }
            }
            return parameterResults;
        }

        public ParameterReadOperationResults ReadParameters(IList<ControllerParameter> parameters)
        {
            ParameterReadOperationResults parameterResults = null;
            if( receiveEvent.IsSet)
                receiveEvent.Reset();
            if (parameters != null)
            {
                parameterResults = new ParameterReadOperationResults();
                var packetFormatter = new ParameterReadFormatter();
                packetFormatter.CreatePacket(connection.Address);
                foreach (var parameter in parameters)
                {
                    packetFormatter.Add(parameter);
                }
                packetFormatter.CompletePacket();
                Status = ServiceStatus.SendingRequest;
                if (connection.Send(packetFormatter.Packet))
                {
                    Status = ServiceStatus.WaitingForResult;
                    // A read uses the shorter ReadTimeout rather than SetTimeout.
                    if (receiveEvent.Wait(ReadTimeout))
                    {
                        Status = ServiceStatus.ReadingResult;
                        var index = 0;
                        parameterResults.Result = ParameterReadOperationResults.ResultCode.Success;
                        parameterResults.Parameters = ParameterReadParser.GetParameterResults(resultsPacket.Packet, ref index);
                        if (parameterResults.Parameters == null)
                            parameterResults.Result = ParameterReadOperationResults.ResultCode.ParsingFailed;
                        Status = ServiceStatus.Completed;
                    }
                    else
                    {
                        Log.Debug("ReadParameters: read timeout occurred");
                        Log.Debug("Resending UsbLockKey");
                        // After a read timeout, DeviceConstants.UsbLockKey is sent to the device
                        // before ReceiveTimeout is reported. The return value of this send is
                        // ignored.
                        connection.Send(DeviceConstants.UsbLockKey); 
                        parameterResults.Result = ParameterReadOperationResults.ResultCode.ReceiveTimeout;
                        Status = ServiceStatus.Completed;
                    }
                }
                else
                {
                    parameterResults.Result = ParameterReadOperationResults.ResultCode.SendFailed;
                    Status = ServiceStatus.Completed;
                }
            }
            return parameterResults;
        }

        /// <summary>
        /// Packets raised by any other connection, and packets of any other type, are ignored. A
        /// reply of either result type wakes whichever call is currently waiting.
        /// </summary>
        private void ConnectionOnPacketReceived(IDeviceConnection device, PacketReceivedEventArgs packetReceivedEventArgs)
        {
            if (device == connection)
            {
                if (packetReceivedEventArgs.ReceivedPacket.Packet.Type == PacketType.SetParameterResult ||
                    packetReceivedEventArgs.ReceivedPacket.Packet.Type == PacketType.ReadParameterResult)
                {
                    resultsPacket = packetReceivedEventArgs.ReceivedPacket;
                    receiveEvent.Set();
                }
            }
        }
    }
}
