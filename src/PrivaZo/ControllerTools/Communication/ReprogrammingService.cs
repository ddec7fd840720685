/*
 * Reprograms a device from an Intel HEX file over an IDeviceConnection, running the whole exchange
 * on a BackgroundWorker thread. Callers construct the service, call Initialize to lock the bus and
 * subscribe to incoming packets, then call DoReprogramming; progress and completion come back
 * through ProgressChanged and ReprogrammingCompleted. The worker connects, asks for a reboot,
 * erases, sends each data record, sends a done command and then disconnects. Each step uses the
 * same handshake: set the packet type filter, send, block on receiveEvent until the packet handler
 * stores a matching reply in lastReceivedPacket, then clear the filter and reset the event.
 * ReprogrammingResult records why a run failed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Threading;
using PrivaZo.ControllerTools.Common.Device;
using LibGIS.Net;

namespace PrivaZo.ControllerTools.Communication
{
    public class ReprogrammingService
    {
        /// <summary>
        /// Status moves through these values as the steps run; ConnectFailed is set when a connect
        /// or reboot reply is missing or has the wrong type.
        /// </summary>
        public enum ReprogrammingStatus
        {
            Inactive,
            WaitingForConnectResponse,
            ConnectFailed,
            Connected,
            WaitingForDeviceReboot,
            DeviceCompleted,
            TransmittingData,
            ReceivingData,
            WaitingForProgramDataResponse,
            WaitingForProgramDoneResponse,
            SendingDisconnect,
            Completed
        }

        private static readonly NLog.Logger Log = NLog.LogManager.GetLogger("ReprogrammingService");

        public event EventHandler ReprogrammingCompleted;

        public event ProgressChangedEventHandler ProgressChanged;

        /// <summary>
        /// Set by ConnectionOnPacketReceived when a packet whose type is in
        /// reprogrammingPacketFilterType arrives; the worker waits on it with the current step's
        /// timeout and resets it after a reply.
        /// </summary>
        private readonly ManualResetEventSlim receiveEvent;
        private readonly IDeviceConnection connection;
        private readonly string softwareFileName;
        /// <summary>
        /// Handed from the packet handler to the worker; it is read only after receiveEvent.Wait
        /// returns true.
        /// </summary>
        private ReceivedPacket lastReceivedPacket;
        private bool initialized;
        private BackgroundWorker worker;
        /// <summary>
        /// Packet types the current step is waiting for. Each step replaces the contents before
        /// sending and empties the list once a reply arrives, so packets meant for other steps are
        /// dropped.
        /// </summary>
        private List<byte> reprogrammingPacketFilterType = new List<byte>();
        public ReprogrammingStatus Status { get; private set; }
        
        /// <summary>
        /// Decoded result of the most recent connect or reboot reply.
        /// </summary>
        public ConnectResultCode ConnectionResult { get; private set; }
        
        public ProgramDoneResultCode ProgramDoneResult { get; private set; }

        public ReprogrammingResultCode ReprogrammingResult { get; private set; }

        /// <summary>
        /// Amount of time to wait for a connection response packet
        /// </summary>
        public int ConnectTimeout { get; set; }

        /// <summary>
        /// Amount of time to wait for a reboot packet
        /// </summary>
        public int RebootTimeout { get; set; }

        /// <summary>
        /// Amount of time to wait for a sector erase response packet
        /// </summary>
        public int SectorEraseTimeout { get; set; }

        /// <summary>
        /// Amount of time to wait for a program data packet response
        /// </summary>
        public int ProgrammingDataTimeout { get; set; }

        /// <summary>
        /// Timeouts are in milliseconds, as ManualResetEventSlim.Wait takes them: 5 s for connect,
        /// reboot and data replies, and 10 s for sector erase. The worker is wired up here, but
        /// nothing is sent until Initialize and DoReprogramming have run.
        /// </summary>
        public ReprogrammingService(IDeviceConnection targetConnection, string selectedFile)
        {
            connection = targetConnection;
            softwareFileName = selectedFile;
            Status = ReprogrammingStatus.Inactive;
            ConnectTimeout = 5000;
            RebootTimeout = 5000;
            SectorEraseTimeout = 10000;
            ProgrammingDataTimeout = 5000;
            receiveEvent = new ManualResetEventSlim(false);
            initialized = false;

            worker = new BackgroundWorker();
            worker.WorkerSupportsCancellation = true;
            worker.WorkerReportsProgress = true;
            worker.DoWork += WorkerOnDoWork;
            worker.ProgressChanged += WorkerOnProgressChanged;
            worker.RunWorkerCompleted += worker_RunWorkerCompleted;

        }

        /// <summary>
        /// Runs when DoReprogrammingInternal returns or throws, and removes the packet subscription
        /// made in Initialize. The event carries EventArgs.Empty, so listeners read Status and
        /// ReprogrammingResult to learn the outcome.
        /// </summary>
        void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            connection.PacketReceived -= ConnectionOnPacketReceived;
            if (ReprogrammingCompleted != null)
            {
                ReprogrammingCompleted(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Passes on the percentages that ProcessHexRecordFile reports through
        /// worker.ReportProgress, with this service as the sender.
        /// </summary>
        private void WorkerOnProgressChanged(object sender, ProgressChangedEventArgs progressChangedEventArgs)
        {
            if (ProgressChanged != null)
            {
                ProgressChanged(this, progressChangedEventArgs);
            }
        }

        private void WorkerOnDoWork(object sender, DoWorkEventArgs doWorkEventArgs)
        {
            doWorkEventArgs.Result = DoReprogrammingInternal();
        }

        /// <summary>
        /// Must run before DoReprogramming, or the worker throws InvalidOperationException. It sets
        /// ReprogrammingResult to FailedUnknown so that a failure no step classifies still reads as
        /// a failure. It always returns true.
        /// </summary>
        public bool Initialize()
        {
            connection.LockBus();
            ReprogrammingResult = ReprogrammingResultCode.FailedUnknown;
            connection.PacketReceived += ConnectionOnPacketReceived;
            initialized = true;
            return initialized;
        }

        private bool DoReprogrammingInternal()
        {
            if (!initialized)
            {
                throw new InvalidOperationException("Call Initialize before attempting to use this service.");
            }

            // Connect and reboot are retried as a pair. With retries at 3, --retries reaches 0
            // after the third failed attempt and ends the loop, so there are at most three
            // attempts.
            var retries = 3;
            var status = false;

            do
            {
                status = DoConnectOperation();

                if (status)
                {
                    status = DoControllerReboot();
                }

            } while (--retries > 0 && !status);

            // The file is only processed after a successful connect, and when its extension is
            // exactly ".hex"; the comparison is case-sensitive.
            if (status && Path.GetExtension(softwareFileName) == ".hex" && ProcessHexRecordFile() && SendDisconnect())
            {
                // Reached only when connect, reboot, file processing and disconnect all succeed;
                // && stops at the first false, so no later step runs after a failure.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns at once, and the work runs on the BackgroundWorker thread.
        /// BackgroundWorker.RunWorkerAsync throws InvalidOperationException if an earlier run is
        /// still busy.
        /// </summary>
        public void DoReprogramming()
        {
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Erases first, then reads the file twice: the first pass counts records for the progress
        /// denominator, and the second pass sends them. Returns true only when SendProgrammingDone
        /// succeeds; a null record, a failed data send or a failed done step returns false.
        /// </summary>
        private bool ProcessHexRecordFile()
        {
            var retVal = false;
            // FileMode.Open throws here if the file does not exist, before any erase packet is
            // sent.
            var fileReader = new StreamReader(new FileStream(softwareFileName, FileMode.Open, FileAccess.Read));
            if (!DoSectorErase())
            {
                // we will abort the reprogram operation
                Log.Error("Sector erasing failed, aborting reprogramming.");
                fileReader.Close();
                return false;
            }

            var hexFileReader = new IntelHex();
            // Upper 16 bits of the target address. Extended linear address records set it,
            // SendProgrammingData combines it with each data record's address, and it is 0 until
            // the first such record.
            UInt32 baseAddress = 0;
            var isEofRecord = false;


            #region Count Progress
            var totalDataToSend = 0.0;
            var currentDataBlock = 0.0;
            var lastPercentageReported = 0;

            // determine total data to send
            totalDataToSend = 0;
            // Counts every record for which IsEmptyDataRecord is false, and stops as soon as the
            // reader's Status is non-zero.
            while (true)
            {
                var record = hexFileReader.Read(fileReader);
                if (hexFileReader.Status != 0)
                    break;
                if (record.IsEmptyDataRecord()) continue;
                totalDataToSend++;
            }

            // Reopened because the first pass left the reader at the end of the file.
            fileReader.Close();
            fileReader = new StreamReader(new FileStream(softwareFileName, FileMode.Open, FileAccess.Read));



            #endregion
            // convert the data from binary representation to standard for sending over network
            while (true)
            {
                var record = hexFileReader.Read(fileReader);
                // A null record ends the pass with retVal false; the reader's Status is logged to
                // show the cause.
                if (record == null)
                {
                    Log.Error("hexFileReader.Read status: {0}", hexFileReader.Status);
                    fileReader.Close();
                    retVal = false;
                    break;
                }

                switch (record.type)
                {
                    // Only non-empty data records advance the count, but the percentage is
                    // recomputed for every data record. Example: with totalDataToSend 200, the
                    // third counted record gives floor(300 / 200) = 1, so ReportProgress(1) fires
                    // once, and later records still at 1% are not reported again.
                    case (byte)IntelHex.RECORD_TYPE.RTYPE_DATA:
                        if (!record.IsEmptyDataRecord())
                        {
                            currentDataBlock++;
                        }

                        // Skipped when the first pass counted nothing, which would otherwise
                        // divide by zero.
                        if (totalDataToSend != 0)
                        {
                            double percent = Math.Floor((currentDataBlock*100.0)/totalDataToSend);
                            if ((int)percent != lastPercentageReported)
                            {
                                lastPercentageReported = (int) percent;
                                worker.ReportProgress(lastPercentageReported);
                            }
                        }

                        // ignore sending empty records to the device
                        if (record.IsEmptyDataRecord())
                        {
                            continue;
                        }
                        // break leaves only the switch, so non-empty data records and the EOF
                        // record go on to the end check below; each continue case skips its record
                        // entirely.
                        break;
                    case (byte)IntelHex.RECORD_TYPE.RTYPE_EOF:
                        isEofRecord = true;
                        break;
                    case (byte)IntelHex.RECORD_TYPE.RTYPE_EXT_SEG_ADDR:
                        Log.Warn("Received hex record type extended segment address, ignoring record");
                        continue;
                    case (byte)IntelHex.RECORD_TYPE.RTYPE_START_SEG_ADDR:
                        Log.Warn("Received hex record type start segment address, ignoring record");
                        continue;
                    case (byte)IntelHex.RECORD_TYPE.RTYPE_EXT_LINEAR_ADDR:
                        // Takes the first two data bytes as the top 16 bits. Example: data 0x00,
                        // 0x01 gives baseAddress 0x00010000.
                        baseAddress = ((UInt32) record.data[0] << 24) + ((UInt32) record.data[1] << 16);
                        Log.Info("Base address changed: {0:x}", baseAddress);
                        continue;
                    case (byte)IntelHex.RECORD_TYPE.RTYPE_START_LINEAR_ADDR:
                        Log.Warn("Received hex record type start linear address, ignoring record");
                        continue;
                    default:
                        Log.Error("Read an invalid record type from the file");
                        continue;
                }

                // Completion is triggered by an EOF record or by the reader having no more text
                // after this record. The 100% event is raised directly on the worker thread, not
                // through worker.ReportProgress.
                if (isEofRecord || fileReader.EndOfStream)
                {
                    if (ProgressChanged != null)
                    {
                        ProgressChanged(this, new ProgressChangedEventArgs(100, null));
                    }
                    Log.Debug("Reached end of programming file");
                    // this is the EOF
                    retVal = SendProgrammingDone();
                    if (!retVal)
                    {
                        Log.Error("Send programming done failed, aborting reprogramming");
                    }
                    fileReader.Close();
                    break;
                }

                // A failed send leaves retVal false, so the caller skips the disconnect.
                if (!SendProgrammingData(baseAddress, record))
                {
                    Log.Error("Send programming data failed, aborting reprogramming");
                    fileReader.Close();
                    break;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Runs on whichever thread the connection raises PacketReceived on. Packets from other
        /// connections, and types outside the current filter, are dropped, so a late reply to an
        /// earlier step does not wake the next wait.
        /// </summary>
        private void ConnectionOnPacketReceived(IDeviceConnection device, PacketReceivedEventArgs packetReceivedEventArgs)
        {
            Log.Debug(MethodInfo.GetCurrentMethod().Name);
            // Signal event on receiving connectACK
            if (device == connection)
            {
                if (reprogrammingPacketFilterType.Contains(packetReceivedEventArgs.ReceivedPacket.Packet.Type))
                {
                    Log.Debug(string.Format("Packet Type {0} captured", packetReceivedEventArgs.ReceivedPacket.Packet.Type));
                    // Stored before Set, so the worker reads this packet once it wakes.
                    lastReceivedPacket = packetReceivedEventArgs.ReceivedPacket;
                    receiveEvent.Set();
                }
                else
                {
                    Log.Debug(string.Format("Packet Type {0} ignored", packetReceivedEventArgs.ReceivedPacket.Packet.Type));

                }
            }
        }

        /// <summary>
        /// Sends a connect packet carrying DeviceConstants.ConnectKey and waits up to
        /// ConnectTimeout for a ConnectResponse. Returns true only when the decoded result is
        /// Success. KeyValidationFailed sets FailedKeyValidation and a timeout sets FailedTimeout;
        /// other failures leave ReprogrammingResult unchanged.
        /// </summary>
        private bool DoConnectOperation()
        {
            var connectFormatter = new ConnectPacketFormatter();
            connectFormatter.CreatePacket(connection.Address);
            connectFormatter.AddData(DeviceConstants.ConnectKey);
            connectFormatter.CompletePacket();

            // The filter is set before sending, so a reply that arrives before the wait starts
            // still sets receiveEvent.
            reprogrammingPacketFilterType.Clear();
            reprogrammingPacketFilterType.Add((byte)PacketType.Type.ConnectResponse);
            // send connect packet with retry
            Log.Info("Sending connect message");
            if (connection.Send(connectFormatter.Packet))
            {
                Status = ReprogrammingStatus.WaitingForConnectResponse;
                // wait for connect response packet
                if (receiveEvent.Wait(ConnectTimeout))
                {
                    reprogrammingPacketFilterType.Clear();
                    if (lastReceivedPacket.Packet.Type == (byte)PacketType.Type.ConnectResponse)
                    {
                        Log.Debug("received the connect response");
                        receiveEvent.Reset();

                        Status = ReprogrammingStatus.Connected;
                        // just make sure its actually connect response
                        ConnectionResult = (ConnectResultCode)ConnectionResultParser.GetResult(lastReceivedPacket.Packet);
                        if (ConnectionResult == ConnectResultCode.KeyValidationFailed)
                        {
                            ReprogrammingResult = ReprogrammingResultCode.FailedKeyValidation;
                        
                        }
                        return ConnectionResult == ConnectResultCode.Success;
                    }
                    else
                    {
                        Log.Error("Wrong packet type received from the device.");
                    }
                }
                else
                {
                    ReprogrammingResult = ReprogrammingResultCode.FailedTimeout;
                    Log.Error("receiveEvent.Wait returned false");
                }

                Log.Error("The connect result attempt failed.");
                Status = ReprogrammingStatus.ConnectFailed;
                return false;
            }
            else
            {
                Log.Error("Transmission failed");
                return false;
            }
        }

        /// <summary>
        /// Asks the device to reboot and expects a ConnectResponse once it is back, waiting up to
        /// RebootTimeout. A non-Success result sets FailedReboot, and a wait timeout sets
        /// FailedTimeout.
        /// </summary>
        private bool DoControllerReboot()
        {
            Log.Debug(MethodInfo.GetCurrentMethod().Name);

            var rebootFormatter = new RebootPacketFormatter();
            rebootFormatter.CreatePacket(connection.Address);
            rebootFormatter.CompletePacket();

            reprogrammingPacketFilterType.Clear();
            reprogrammingPacketFilterType.Add((byte)PacketType.Type.ConnectResponse);
            
            if (connection.Send(rebootFormatter.Packet))
            {
                Status = ReprogrammingStatus.WaitingForDeviceReboot;
                // wait for connect response packet
                if (receiveEvent.Wait(RebootTimeout))
                {
                    reprogrammingPacketFilterType.Clear();
                   // we will receive a connect response in this scenario
                    if (lastReceivedPacket.Packet.Type == (byte)PacketType.Type.ConnectResponse)
                    {
                        Log.Debug("received the reboot response (ConnectResponse)");
                        receiveEvent.Reset();
                        Status = ReprogrammingStatus.Connected;

                        ConnectionResult = (ConnectResultCode)ConnectionResultParser.GetResult(lastReceivedPacket.Packet);
                        if (ConnectionResult != ConnectResultCode.Success)
                        {
                            ReprogrammingResult = ReprogrammingResultCode.FailedReboot;
                        }
                        return ConnectionResult == ConnectResultCode.Success;
                    }
                    Log.Warn("Waiting on the packet type ConnectResponse, received {0} instead", lastReceivedPacket.Packet.Type);
                }
                else
                {
                    ReprogrammingResult = ReprogrammingResultCode.FailedTimeout;
                    Log.Debug("receiveEvent.Wait(RebootTimeout) failed");
                }

                Log.Error("The connect result attempt failed.");
                Status = ReprogrammingStatus.ConnectFailed;
                return false;
            }
            else
            {
                Log.Error("Transmission failed");
                return false;
            }
        }

        /// <summary>
        /// Sends one sector erase packet with a fixed two-byte payload and waits up to
        /// SectorEraseTimeout, the longest of the waits. Any non-Success code sets
        /// FailedEraseSector.
        /// </summary>
        private bool DoSectorErase()
        {
            Log.Debug(MethodInfo.GetCurrentMethod().Name);
            var sectorFormatter = new SectorEraseFormatter();
            var sector = new byte[] {4, 5};
            sectorFormatter.CreatePacket(connection.Address);
            sectorFormatter.AddData(sector);
            sectorFormatter.CompletePacket();

            reprogrammingPacketFilterType.Clear();
            reprogrammingPacketFilterType.Add((byte)PacketType.Type.SectorErasePacketResponse);
            
            // send packet
            if (connection.Send(sectorFormatter.Packet))
            {
                // wait for sector erase response
                if (receiveEvent.Wait(SectorEraseTimeout))
                {
                    reprogrammingPacketFilterType.Clear();
                    // Reset before the type check, so the next step's wait starts unsignalled.
                    receiveEvent.Reset();
                    if (lastReceivedPacket.Packet.Type == (byte)PacketType.Type.SectorErasePacketResponse)
                    {
                        var resultCode = SectorEraseResultParser.GetResult(lastReceivedPacket.Packet);
                        if (resultCode != EraseSectorResultCode.Success)
                        {
                            Log.Error("Erase sector failed with result " + resultCode);
                            ReprogrammingResult = ReprogrammingResultCode.FailedEraseSector;
                        }
                        return resultCode == EraseSectorResultCode.Success;
                    }
                    var packetType = PacketType.GetPacketTypeString(lastReceivedPacket.Packet.Type);
                    Log.Error("Received incorrect packet type " + lastReceivedPacket.Packet.Type + " " + packetType);
                }
                else
                {
                    ReprogrammingResult = ReprogrammingResultCode.FailedTimeout;
                    Log.Error("receiveEvent.Wait(SectorEraseTimeout) returned false");
                }
            }
            else
            {
                Log.Error("Transmission of the packet failed");
            }
            return false;
        }

        /// <summary>
        /// Sends one data record as a 4-byte address from BitConverter, in the host's byte order,
        /// followed by the record's payload. It then waits up to ProgrammingDataTimeout for a
        /// ProgramDataResponse.
        /// </summary>
        private bool SendProgrammingData(uint baseAddress, IntelHexStructure record)
        {
            Log.Debug(MethodInfo.GetCurrentMethod().Name);
            // add the base address for this hex record
            baseAddress |= record.address;
            var programmingFormatter = new ProgrammingDataFormatter();
            programmingFormatter.CreatePacket(connection.Address);
            programmingFormatter.AddData(BitConverter.GetBytes(baseAddress));
            // create a new array because we're reusing instance with padding bytes and we dont want the extras
            var dataBytes = new byte[record.dataLen];
            Array.Copy(record.data, dataBytes, record.dataLen);
            programmingFormatter.AddData(dataBytes);
            programmingFormatter.CompletePacket();

            Status = ReprogrammingStatus.TransmittingData;
            reprogrammingPacketFilterType.Clear();
            reprogrammingPacketFilterType.Add((byte)PacketType.Type.ProgramDataResponse);
            
            // send packet
            if (connection.Send(programmingFormatter.Packet))
            {
                // wait for program data response
                Status = ReprogrammingStatus.WaitingForProgramDataResponse;
                if (receiveEvent.Wait(ProgrammingDataTimeout))
                {
                    reprogrammingPacketFilterType.Clear();
                    receiveEvent.Reset();
                    if (lastReceivedPacket.Packet.Type == (byte)PacketType.Type.ProgramDataResponse)
                    {
                        var resultCode = ProgrammingDataResponseParser.GetResultCode(lastReceivedPacket.Packet);
                        // A non-Success code sets FailedDataWrite. The code is logged by name when
                        // the enum defines it, otherwise as two hex digits.
                        if (resultCode != (byte)ProgramDataResultCode.Success)
                        {
                            if (Enum.IsDefined(typeof(ProgramDataResultCode), resultCode))
                            {
                                Log.Error("Program data failed with result code {0}", ((ProgramDataResultCode)resultCode).ToString());
                            }
                            else
                            {
                                Log.Error("Program data failed with unknown result {0}", resultCode.ToString("X2"));
                            }
                            ReprogrammingResult = ReprogrammingResultCode.FailedDataWrite;                            
                        }

                        return resultCode == (byte)ProgramDataResultCode.Success;
                    }

                    var packetType = PacketType.GetPacketTypeString(lastReceivedPacket.Packet.Type);
                    Log.Error("Received incorrect packet type {0} {1}", lastReceivedPacket.Packet.Type, packetType);
                }
                else
                {
                    // there was a timeout on receiving the response
                    ReprogrammingResult = ReprogrammingResultCode.FailedTimeout;
                    Log.Error("receiveEvent.Wait(ProgrammingDataTimeout) returned false");
                }
            }
            else
            {
                Log.Error("Transmission of the packet failed");
            }

            return false;
        }

        /// <summary>
        /// Tells the device that all data has been sent, then waits for a ProgramDoneResponse using
        /// ProgrammingDataTimeout. This is the only place where ReprogrammingResult becomes
        /// Success.
        /// </summary>
        private bool SendProgrammingDone()
        {
            Log.Trace(MethodInfo.GetCurrentMethod().Name);

            var programDoneFormatter = new ProgrammingDoneFormatter();
            programDoneFormatter.CreatePacket(connection.Address);
            programDoneFormatter.CompletePacket();
            
            Status = ReprogrammingStatus.TransmittingData;
            reprogrammingPacketFilterType.Clear();
            reprogrammingPacketFilterType.Add((byte)PacketType.Type.ProgramDoneResponse);
            
            // send packet
            if (connection.Send(programDoneFormatter.Packet))
            {
                // wait for program done response
                Status = ReprogrammingStatus.WaitingForProgramDoneResponse;
                if (receiveEvent.Wait(ProgrammingDataTimeout))
                {
                    reprogrammingPacketFilterType.Clear();
                    receiveEvent.Reset();
                    if (lastReceivedPacket.Packet.Type == (byte)PacketType.Type.ProgramDoneResponse)
                    {
                        byte resultCode = ProgrammingDoneResponseParser.GetResultCode(lastReceivedPacket.Packet);
                        if (resultCode == (byte)ProgramDoneResultCode.Success)
                        {
                            ReprogrammingResult = ReprogrammingResultCode.Success;
                            Log.Info("Programming was successful.");
                            return true;
                        }
                        else
                        {
                            // CrcFailed and HardwarePlatformWrong map to their own results. Other
                            // defined codes leave ReprogrammingResult as it was, and undefined
                            // codes set FailedUnknown.
                            if (Enum.IsDefined(typeof(ProgramDoneResultCode), resultCode))
                            {
                                ProgramDoneResultCode programDoneResult = (ProgramDoneResultCode)resultCode;
                                if ( programDoneResult == ProgramDoneResultCode.Success )
                                {
                                    ReprogrammingResult = ReprogrammingResultCode.Success;
                                }
                                else if ( programDoneResult == ProgramDoneResultCode.CrcFailed )
                                {
                                    ReprogrammingResult = ReprogrammingResultCode.FailedCrcFailed;
                                }
                                else if ( programDoneResult == ProgramDoneResultCode.HardwarePlatformWrong )
                                {
                                    ReprogrammingResult = ReprogrammingResultCode.FailedWrongPlatform;
                                }
                                Log.Error("Program done failed with result code {0}", programDoneResult.ToString());
                            }
                            else
                            {
                                ReprogrammingResult = ReprogrammingResultCode.FailedUnknown;
                                Log.Error("Program done failed with unknown result {0}", resultCode.ToString("X2"));
                            }
                        }

                        return false;
                    }

                    var packetType = PacketType.GetPacketTypeString(lastReceivedPacket.Packet.Type);
                    Log.Error("Received incorrect packet type {0} {1}", lastReceivedPacket.Packet.Type, packetType);
                }
                else
                {
                    // there was a timeout on program done command
                    ReprogrammingResult = ReprogrammingResultCode.FailedTimeout;
                    Log.Error("receiveEvent.Wait(ProgrammingDataTimeout) returned false");
                }
            }
            else
            {
                Log.Error("Transmission of the packet failed");
            }

            return false;
        }

        /// <summary>
        /// Sends a disconnect without waiting for a reply, so success only means the send
        /// succeeded; that alone sets Status to Completed.
        /// </summary>
        private bool SendDisconnect()
        {
            Log.Trace(MethodInfo.GetCurrentMethod().Name);

            var disconnectFormatter = new DisconnectPacketFormatter();
            disconnectFormatter.CreatePacket(connection.Address);
            disconnectFormatter.CompletePacket();

            Status = ReprogrammingStatus.SendingDisconnect;
            // send packet
            if (connection.Send(disconnectFormatter.Packet))
            {
                Status = ReprogrammingStatus.Completed;
                return true;
            }
            else
            {
                Log.Error("Transmission of the packet failed");
            }

            return false;
        }
    }
}
