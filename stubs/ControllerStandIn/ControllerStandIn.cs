// Stand-in for the controller itself, which can't be had here: a console program that listens on
// 127.0.0.1 (port 2000 unless given) and answers the program's requests over each accepted
// connection (the TCP transport, and the USB path through the FTD2XX_NET stand-in), from address 0.
// Every answer comes from the request and its own state: the parameters set on it, its clock, a
// real folder as its file system, and the image received by reprogramming.
//
//   mono ControllerStandIn.exe [--address 127.0.0.1] [--port N] [--files DIR] [--serial S] [--name NAME]
//                              [--configuration FILE] [--sample-logs N]
// --configuration reads a configuration (*.jcf) with the program's own parser; the stand-in then
// holds a value for each parameter it defines, as the program's parameter classes start it.
// --sample-logs writes N data logs (LOG0001.dl ...) into the folder first, one a day up to today,
// made with the program's own data-log classes: records of a two-byte length and a DataLogEntry.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using PrivaZo.ControllerTools.Common.Configuration;
using PrivaZo.ControllerTools.Common.Device;
using PrivaZo.ControllerTools.Common.Parameters;
using PrivaZo.ControllerTools.FileOperations;

namespace ControllerStandIn
{
    public class Program
    {
        public static void Main(string[] args)
        {
            var options = new Dictionary<string, string>();
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                options[args[i].TrimStart('-')] = args[i + 1];
            }

            string value;
            var controller = new Controller(
                options.TryGetValue("files", out value) ? value : Directory.GetCurrentDirectory(),
                options.TryGetValue("serial", out value) ? value : "SI-000001",
                options.TryGetValue("name", out value) ? value : "StandIn");
            if (options.TryGetValue("configuration", out value))
            {
                controller.LoadConfiguration(value);
            }
            if (options.TryGetValue("sample-logs", out value))
            {
                controller.WriteSampleLogs(int.Parse(value, CultureInfo.InvariantCulture));
            }
            var port = options.TryGetValue("port", out value) ? int.Parse(value, CultureInfo.InvariantCulture) : 2000;
            var address = IPAddress.Parse(options.TryGetValue("address", out value) ? value : "127.0.0.1");
            controller.Listen(address, port);
            Console.WriteLine("Controller stand-in on {0}:{1}, files in {2}", address, controller.Port, controller.Folder);
            Thread.Sleep(Timeout.Infinite);
        }
    }

    /// <summary>
    /// The controller's state, shared by every connection to it.
    /// </summary>
    public class Controller
    {
        public const byte Address = 0;
        public const int MaxFileNameLength = 32;
        public const int MaxReplyData = 1700;

        private readonly object _lock = new object();
        private readonly Dictionary<ushort, byte[]> _parameters = new Dictionary<ushort, byte[]>();
        private readonly SortedDictionary<uint, byte> _image = new SortedDictionary<uint, byte>();
        private readonly List<Session> _sessions = new List<Session>();
        private DateTime? _clockSet;
        private DateTime _clockSetAt;
        private TcpListener _listener;

        public Controller(string folder, string serialNumber, string name)
        {
            Folder = Path.GetFullPath(folder);
            SerialNumber = serialNumber;
            Name = name;
        }

        public string Folder { get; private set; }
        public string SerialNumber { get; private set; }
        public string Name { get; private set; }
        public int Port { get; private set; }

        public void Listen(IPAddress address, int port)
        {
            _listener = new TcpListener(address, port);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Stops listening and drops every connection, as a controller switched off does.
        /// </summary>
        public void Stop()
        {
            _listener.Stop();
            lock (_sessions)
            {
                _sessions.ForEach(session => session.Close());
            }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    var session = new Session(this, _listener.AcceptTcpClient());
                    lock (_sessions)
                    {
                        _sessions.Add(session);
                    }
                    new Thread(() =>
                    {
                        session.Run();
                        lock (_sessions)
                        {
                            _sessions.Remove(session);
                        }
                    }) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
                // The listener was stopped.
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// A debug message goes out on every connection, as the controller's debug output reaches
        /// every attached link.
        /// </summary>
        public void Debug(IEnumerable<string> messages)
        {
            List<Session> sessions;
            lock (_sessions)
            {
                sessions = _sessions.ToList();
            }

            foreach (var message in messages)
            {
                foreach (var session in sessions)
                {
                    session.Reply(PacketType.DebugMessage, Encoding.ASCII.GetBytes(message));
                }
            }
        }

        public static void Log(string format, params object[] args)
        {
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture) + " " + string.Format(CultureInfo.InvariantCulture, format, args));
        }

        /// <summary>
        /// Holds a value for every parameter the configuration defines, read-only ones included:
        /// the value the program's own parameter classes start with (a string starts empty).
        /// </summary>
        public void LoadConfiguration(string file)
        {
            var parser = new XmlConfigurationParser();
            parser.Parse(file);
            var store = new StandardParameterStore();
            store.Register(parser.ParsedConfiguration.Parameters);
            lock (_lock)
            {
                foreach (var parameter in store.GetAll())
                {
                    _parameters[(ushort)parameter.Descriptor.Id] = parameter.Value == null ? new byte[0] : parameter.GetBytes();
                }
            }
        }

        #region Data logs

        /// <summary>
        /// Writes count logs, the last one dated today, each with a record a minute for an hour
        /// of the temperature (5) and the setpoint (1).
        /// </summary>
        public void WriteSampleLogs(int count)
        {
            for (var n = 0; n < count; n++)
            {
                var day = DateTime.Today.AddDays(n - count + 1).AddHours(8);
                var path = Path.Combine(Folder, string.Format(CultureInfo.InvariantCulture, "LOG{0:D4}.dl", n + 1));
                using (var log = File.Create(path))
                {
                    for (var minute = 0; minute < 60; minute++)
                    {
                        var time = day.AddMinutes(minute);
                        var entry = new datalogging.DataLogEntry
                        {
                            date = (uint)((time.Year << 9) | ((time.Month - 1) << 5) | time.Day),
                            time = (uint)time.TimeOfDay.TotalMilliseconds
                        };
                        entry.parameters.Add(new datalogging.ParameterEntry { paramID = 5, s32_value = 180 + (n * 7 + minute) % 60 });
                        entry.parameters.Add(new datalogging.ParameterEntry { paramID = 1, u32_value = 250 });
                        var record = new MemoryStream();
                        ProtoBuf.Serializer.Serialize(record, entry);
                        log.Write(BitConverter.GetBytes((ushort)record.Length), 0, 2);
                        record.WriteTo(log);
                    }
                }
                File.SetLastWriteTime(path, day.AddHours(1));
            }
        }

        #endregion

        #region Device information

        public byte[] DeviceInfo()
        {
            var payload = new byte[DeviceInfoUnpacker.DeviceNameOffset + DeviceInfoUnpacker.DeviceNameSize];
            Encoding.ASCII.GetBytes(SerialNumber, 0, Math.Min(SerialNumber.Length, DeviceInfoUnpacker.SerialNumberSize), payload, DeviceInfoUnpacker.SerialNumberOffset);
            payload[DeviceInfoUnpacker.HardwareRevisionOffset] = (byte)HardwareRevision.RevBMicrochipWifi;
            BitConverter.GetBytes((uint)HardwarePlatform.TestJig).CopyTo(payload, DeviceInfoUnpacker.PlatformIdOffset);
            BitConverter.GetBytes(1001u).CopyTo(payload, DeviceInfoUnpacker.SoftwarePartNumberOffset);
            BitConverter.GetBytes(0x01020003u).CopyTo(payload, DeviceInfoUnpacker.SoftwareVersionOffset);
            Encoding.ASCII.GetBytes(Name, 0, Math.Min(Name.Length, DeviceInfoUnpacker.DeviceNameSize), payload, DeviceInfoUnpacker.DeviceNameOffset);
            return payload;
        }

        #endregion

        #region Parameters and clock

        public byte[] ReadParameters(ArraySegment<byte> request)
        {
            var reply = new List<byte>();
            for (var i = 0; i + 1 < request.Count; i += 2)
            {
                var id = BitConverter.ToUInt16(request.Array, request.Offset + i);
                var value = ReadParameter(id);
                reply.AddRange(BitConverter.GetBytes(id));
                reply.Add((byte)(value == null ? ParameterResultCode.InvalidParameter : ParameterResultCode.Okay));
                reply.Add((byte)(value == null ? 0 : value.Length));
                reply.AddRange(value ?? new byte[0]);
                Log("read parameter {0}: {1}", id, value == null ? "unknown" : BitConverter.ToString(value));
            }

            return reply.ToArray();
        }

        public byte[] SetParameters(ArraySegment<byte> request, List<string> done)
        {
            var reply = new List<byte>();
            var index = 0;
            while (index + 3 <= request.Count)
            {
                var id = BitConverter.ToUInt16(request.Array, request.Offset + index);
                int length = request.Array[request.Offset + index + 2];
                if (index + 3 + length > request.Count)
                {
                    break;
                }

                var value = new byte[length];
                Array.Copy(request.Array, request.Offset + index + 3, value, 0, length);
                var result = SetParameter(id, value);
                reply.AddRange(BitConverter.GetBytes(id));
                reply.Add((byte)result);
                Log("set parameter {0} to {1}: {2}", id, BitConverter.ToString(value), result);
                if (result == ParameterResultCode.Okay)
                {
                    done.Add(string.Format(CultureInfo.InvariantCulture, "INFO: parameter {0} set", id));
                }
                index += 3 + length;
            }

            return reply.ToArray();
        }

        private byte[] ReadParameter(ushort id)
        {
            lock (_lock)
            {
                if (id == DeviceConstants.DateTimeParameterId)
                {
                    return EncodeTime(_clockSet.HasValue ? _clockSet.Value + (DateTime.Now - _clockSetAt) : DateTime.Now);
                }

                byte[] value;
                return _parameters.TryGetValue(id, out value) ? value : null;
            }
        }

        private ParameterResultCode SetParameter(ushort id, byte[] value)
        {
            lock (_lock)
            {
                if (id == DeviceConstants.DateTimeParameterId)
                {
                    if (value.Length != 7 || value[1] > 11 || value[2] < 1 || value[2] > 31 || value[3] > 23 || value[4] > 59 || value[5] > 59)
                    {
                        return ParameterResultCode.IncorrectFormat;
                    }

                    _clockSet = new DateTime(2000 + value[0], value[1] + 1, Math.Min(value[2], DateTime.DaysInMonth(2000 + value[0], value[1] + 1)), value[3], value[4], value[5]);
                    _clockSetAt = DateTime.Now;
                    return ParameterResultCode.Okay;
                }

                _parameters[id] = value;
                return ParameterResultCode.Okay;
            }
        }

        /// <summary>
        /// The clock's 7 bytes: year - 2000, month - 1, day, hour, minute, second, weekday from Monday.
        /// </summary>
        private static byte[] EncodeTime(DateTime time)
        {
            return new[]
            {
                (byte)(time.Year - 2000), (byte)(time.Month - 1), (byte)time.Day, (byte)time.Hour,
                (byte)time.Minute, (byte)time.Second, (byte)(((int)time.DayOfWeek + 6) % 7)
            };
        }

        #endregion

        #region Reprogramming

        public void ClearImage()
        {
            lock (_lock)
            {
                _image.Clear();
            }
        }

        public void WriteImage(uint address, ArraySegment<byte> data)
        {
            lock (_lock)
            {
                for (var i = 0; i < data.Count; i++)
                {
                    _image[address + (uint)i] = data.Array[data.Offset + i];
                }
            }
        }

        /// <summary>
        /// The image received, in address order, with its CRC-32 (as the frames compute it).
        /// </summary>
        public string DescribeImage()
        {
            lock (_lock)
            {
                var bytes = _image.Values.ToArray();
                var crc = crc32.calculate_crc32(0xFFFFFFFF, ref bytes, 0, bytes.Length);
                var start = _image.Count > 0 ? _image.Keys.First() : 0;
                return string.Format(CultureInfo.InvariantCulture, "image received: {0} bytes from 0x{1:X8}, CRC 0x{2:X8}", bytes.Length, start, crc);
            }
        }

        #endregion
    }

    /// <summary>
    /// One connection: a byte stream of frames, with any other bytes (the bus lock key) skipped.
    /// </summary>
    public class Session
    {
        private readonly Controller _controller;
        private readonly TcpClient _client;
        private readonly NetworkStream _stream;
        private FileStream _openFile;
        private string _openFileName;
        private Queue<string> _listing;

        public Session(Controller controller, TcpClient client)
        {
            _controller = controller;
            _client = client;
            _stream = client.GetStream();
        }

        public void Run()
        {
            var buffer = new List<byte>();
            var chunk = new byte[4096];
            try
            {
                int read;
                while ((read = _stream.Read(chunk, 0, chunk.Length)) > 0)
                {
                    buffer.AddRange(chunk.Take(read));
                    while (buffer.Count >= Packet.HeaderSize)
                    {
                        ushort length;
                        if (!Packet.Validate(buffer.Take(Packet.HeaderSize).ToArray(), out length))
                        {
                            buffer.RemoveAt(0);
                            continue;
                        }

                        if (buffer.Count < length)
                        {
                            break;
                        }

                        var frame = new Packet(0);
                        frame.SetData(buffer.Take(length).ToArray());
                        buffer.RemoveRange(0, length);
                        if (frame.IsComplete)
                        {
                            Handle(frame);
                        }
                        else
                        {
                            Controller.Log("dropped a frame with a bad CRC");
                        }
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            finally
            {
                CloseFile();
                _client.Close();
            }
        }

        public void Close()
        {
            _client.Close();
        }

        public void Reply(byte type, byte[] payload)
        {
            var packet = new Packet(type);
            packet.InitializeHeader(Controller.Address);
            packet.Append(payload);
            packet.UpdateLength();
            PacketCrc.ApplyCrc(packet);
            var bytes = packet.GetCompletePortion();
            try
            {
                lock (_stream)
                {
                    _stream.Write(bytes.Array, bytes.Offset, bytes.Count);
                }
            }
            catch (IOException)
            {
                // The connection has gone; its reader ends the session.
            }
        }

        private void Handle(Packet request)
        {
            var payload = request.GetPayload();
            Controller.Log("{0} ({1} bytes) to address {2}", PacketType.GetPacketTypeString(request.Type), payload.Count, request.SourceAddress);
            var done = new List<string>();
            switch (request.Type)
            {
                case PacketType.DeviceInfoRequest:
                    Reply(PacketType.DeviceInfoResponse, _controller.DeviceInfo());
                    break;

                case PacketType.ReadParameter:
                    Reply(PacketType.ReadParameterResult, _controller.ReadParameters(payload));
                    break;

                case PacketType.SetParameter:
                    Reply(PacketType.SetParameterResult, _controller.SetParameters(payload, done));
                    break;

                case PacketType.FeatureQuery:
                    Reply(PacketType.FeatureQueryResponse, payload.Take(2).Concat(new[] { (byte)FeatureQueryResultCode.Unknown }).ToArray());
                    break;

                case PacketType.Connect:
                    var keyValid = payload.SequenceEqual(DeviceConstants.ConnectKey);
                    Reply(PacketType.ConnectResponse, new[] { (byte)(keyValid ? ConnectResultCode.Success : ConnectResultCode.KeyValidationFailed) });
                    break;

                case PacketType.RebootRequest:
                    _controller.ClearImage();
                    Reply(PacketType.ConnectResponse, new[] { (byte)ConnectResultCode.Success });
                    break;

                case PacketType.SectorEraseRequest:
                    Controller.Log("erase sectors {0}", string.Join(", ", payload));
                    Reply(PacketType.SectorEraseResponse, new[] { (byte)EraseSectorResultCode.Success });
                    break;

                case PacketType.ProgramDataRequest:
                    var ok = payload.Count > 4;
                    if (ok)
                    {
                        _controller.WriteImage(BitConverter.ToUInt32(payload.Array, payload.Offset), new ArraySegment<byte>(payload.Array, payload.Offset + 4, payload.Count - 4));
                    }
                    Reply(PacketType.ProgramDataResponse, new[] { (byte)(ok ? ProgramDataResultCode.Success : ProgramDataResultCode.FlashErrorProgram) });
                    break;

                case PacketType.ProgramDone:
                    var image = _controller.DescribeImage();
                    Controller.Log(image);
                    Reply(PacketType.ProgramDoneResponse, new[] { (byte)ProgramDoneResultCode.Success });
                    done.Add("INFO: programming done, " + image);
                    break;

                case PacketType.Disconnect:
                    break;

                case PacketType.FileOperation:
                    Reply(PacketType.FileOperationResponse, FileOperation(payload, done));
                    break;

                case PacketType.FileRead:
                    Reply(PacketType.FileReadResponse, ReadFile());
                    break;

                case PacketType.FileWrite:
                    Reply(PacketType.FileWriteResponse, WriteFile(payload));
                    break;
            }

            _controller.Debug(done);
        }

        #region Files

        private const int NameOffset = 9;

        private byte[] FileOperation(ArraySegment<byte> payload, List<string> done)
        {
            var operation = (FileOperation)payload.Array[payload.Offset];
            string name = null;
            if (payload.Count > NameOffset)
            {
                var text = Encoding.ASCII.GetString(payload.Array, payload.Offset + NameOffset, payload.Count - NameOffset);
                name = text.Split('\0')[0];
                Controller.Log("{0} {1}", operation, name);
                if (name.Length > Controller.MaxFileNameLength)
                {
                    return Result(FileOperationResultCode.FileNameTooLong);
                }
                if (name.Length == 0 || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                {
                    return Result(FileOperationResultCode.FileNotFound);
                }
            }

            var path = name == null ? null : Path.Combine(_controller.Folder, name);
            switch (operation)
            {
                case PrivaZo.ControllerTools.FileOperations.FileOperation.DirectoryListing:
                    return Listing();

                case PrivaZo.ControllerTools.FileOperations.FileOperation.OpenFileRead:
                    if (path == null || !File.Exists(path))
                    {
                        return Result(FileOperationResultCode.FileNotFound);
                    }
                    CloseFile();
                    _openFile = File.OpenRead(path);
                    _openFileName = null;
                    return Result(FileOperationResultCode.Success);

                case PrivaZo.ControllerTools.FileOperations.FileOperation.OpenFileWrite:
                    if (path == null)
                    {
                        return Result(FileOperationResultCode.FileNotFound);
                    }
                    CloseFile();
                    _openFile = File.Create(path);
                    _openFileName = name;
                    return Result(FileOperationResultCode.Success);

                case PrivaZo.ControllerTools.FileOperations.FileOperation.CloseFile:
                    if (_openFile == null)
                    {
                        return Result(FileOperationResultCode.InvalidIndex);
                    }
                    if (_openFileName != null)
                    {
                        done.Add(string.Format(CultureInfo.InvariantCulture, "INFO: file {0} written, {1} bytes", _openFileName, _openFile.Length));
                    }
                    CloseFile();
                    return Result(FileOperationResultCode.Success);

                case PrivaZo.ControllerTools.FileOperations.FileOperation.RemoveFile:
                    if (path == null || !File.Exists(path))
                    {
                        return Result(FileOperationResultCode.FileNotFound);
                    }
                    File.Delete(path);
                    done.Add("INFO: file " + name + " removed");
                    return Result(FileOperationResultCode.Success);
            }

            return Result(FileOperationResultCode.OperationNotSupported);
        }

        private static byte[] Result(FileOperationResultCode code)
        {
            return new[] { (byte)code };
        }

        /// <summary>
        /// One page of the listing: the result, the index and 7 reserved bytes, then per file its
        /// name, a zero byte, the size and the FAT date and time; a listing longer than one reply
        /// goes on in the next (FileListingNotComplete).
        /// </summary>
        private byte[] Listing()
        {
            if (_listing == null)
            {
                _listing = new Queue<string>(Directory.GetFiles(_controller.Folder).OrderBy(f => f, StringComparer.Ordinal));
            }

            var entries = new List<byte>();
            while (_listing.Count > 0 && entries.Count + 64 < Controller.MaxReplyData)
            {
                var file = new FileInfo(_listing.Dequeue());
                if (!file.Exists)
                {
                    continue;
                }

                var time = file.LastWriteTime;
                entries.AddRange(Encoding.ASCII.GetBytes(file.Name));
                entries.Add(0);
                entries.AddRange(BitConverter.GetBytes((uint)file.Length));
                entries.AddRange(BitConverter.GetBytes((ushort)(((time.Year - 1980) << 9) | (time.Month << 5) | time.Day)));
                entries.AddRange(BitConverter.GetBytes((ushort)((time.Hour << 11) | (time.Minute << 5) | (time.Second / 2))));
            }

            var code = _listing.Count > 0 ? FileOperationResultCode.FileListingNotComplete : FileOperationResultCode.Success;
            if (_listing.Count == 0)
            {
                _listing = null;
            }

            return new[] { (byte)code, (byte)0, (byte)0xFF, (byte)0xFF, (byte)0xFF, (byte)0xFF, (byte)0xFF, (byte)0xFF, (byte)0xFF }.Concat(entries).ToArray();
        }

        private byte[] ReadFile()
        {
            if (_openFile == null || _openFileName != null)
            {
                return Result(FileOperationResultCode.InvalidIndex);
            }

            var data = new byte[Controller.MaxReplyData];
            var read = _openFile.Read(data, 0, data.Length);
            return Result(FileOperationResultCode.Success).Concat(data.Take(read)).ToArray();
        }

        private byte[] WriteFile(ArraySegment<byte> payload)
        {
            if (_openFile == null || _openFileName == null || payload.Count < 5)
            {
                return Result(FileOperationResultCode.InvalidIndex);
            }

            _openFile.Write(payload.Array, payload.Offset + 5, payload.Count - 5);
            return Result(FileOperationResultCode.Success);
        }

        private void CloseFile()
        {
            if (_openFile != null)
            {
                _openFile.Close();
                _openFile = null;
            }
        }

        #endregion
    }
}
