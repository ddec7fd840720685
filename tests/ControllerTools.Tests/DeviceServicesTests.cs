/*
 * Exercises the communication services directly against the StandIn, without the program. It
 * covers TCP discovery, parameter set and read, the controller clock, file write, list, read and
 * remove, and debug messages over a USB connection. Each TCP service is built on the connection
 * that Discover returns. Parameter values come from a store filled from the shipped configuration,
 * so ids 1, 2 and 4 must exist there. The USB test sets FTDI_STANDIN_ADDRESS to the StandIn's
 * address before asking FTDI for devices.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using FTD2XX_NET;
using PrivaZo.ControllerTools.Common.Device;
using PrivaZo.ControllerTools.Common.Parameters;
using PrivaZo.ControllerTools.Communication;
using PrivaZo.ControllerTools.FileOperations;
using Xunit;

namespace ControllerTools.Tests
{
    public class DeviceServicesTests : IDisposable
    {
        private readonly StandIn _standIn = new StandIn();

        public void Dispose()
        {
            _standIn.Dispose();
        }

        internal static StandardParameterStore ShippedParameters()
        {
            var store = new StandardParameterStore();
            store.Register(ConfigurationTests.LoadShipped().GetConfiguration().Parameters);
            return store;
        }

        [Fact]
        public void TcpDiscoveryFillsTheControllerInformation()
        {
            var information = _standIn.Discover().ControllerInformation;

            Assert.Equal("SN-TEST-7", information.SerialNumber);
            Assert.Equal("Bench", information.ExtractDeviceName());
            Assert.Equal((byte)HardwareRevision.RevBMicrochipWifi, information.HardwareRevision);
            Assert.Equal(AccessoryFlags.Wifi, information.AccessoryFlags);
            Assert.True(information.SoftwareVersion.HasValue);
        }

        [Fact]
        public void ParametersSetThenReadBackAndAnUnknownIdReportsItsError()
        {
            var service = new ParametersService(_standIn.Discover());
            var store = ShippedParameters();
            // Values are given as text and converted by each parameter, so parameter 4 takes the
            // text North.
            store.Get(1).SetValue("420");
            store.Get(4).SetValue("North");

            // Both parameters go in one request, and each reports its own result code besides the
            // overall result.
            var set = service.SetParameters(new[] { store.Get(1), store.Get(4) });
            Assert.Equal(ParameterSetOperationResults.ResultCode.Success, set.Result);
            Assert.All(set.Parameters, p => Assert.Equal((byte)ParameterResultCode.Okay, p.ResultCode));

            // Id 2 was not set here. Its slot must hold InvalidParameter, while the overall result
            // stays Success and the other two succeed.
            var read = service.ReadParameters(new[] { store.Get(1), store.Get(4), store.Get(2) });
            Assert.Equal(ParameterReadOperationResults.ResultCode.Success, read.Result);
            // GetBytes gives the encoding that was sent, so equality shows the value came back
            // unchanged.
            Assert.Equal(store.Get(1).GetBytes(), read.Parameters[0].Value);
            Assert.Equal(store.Get(4).GetBytes(), read.Parameters[1].Value);
            Assert.Equal((byte)ParameterResultCode.InvalidParameter, read.Parameters[2].ResultCode);
        }

        [Fact]
        public void ControllerClockSetThenRead()
        {
            var service = new ControllerDateTimeService(_standIn.Discover());
            var time = new DateTime(2031, 7, 4, 10, 20, 30);

            Assert.True(service.SetDateTime(time));
            var read = service.ReadDateTime();

            Assert.True(read.HasValue);
            Assert.InRange(read.Value, time, time.AddSeconds(5));
        }

        [Fact]
        public void FilesWrittenListedReadAndRemoved()
        {
            // Initialize is called before any file operation.
            var service = new FileService(_standIn.Discover());
            service.Initialize();
            var local = Path.GetTempFileName();
            // The 5000 bytes of i*7 cut to a byte are not uniform, so lost or misordered bytes
            // would show in the comparisons.
            var content = Enumerable.Range(0, 5000).Select(i => (byte)(i * 7)).ToArray();
            File.WriteAllBytes(local, content);

            // The first argument is null for both write and read, and the file lands straight in
            // the StandIn's folder under the given name.
            Assert.True(service.WriteFile(null, "data.bin", local));
            Assert.Equal(content, File.ReadAllBytes(Path.Combine(_standIn.Folder, "data.bin")));
            var listed = service.ListDirectory().Single();
            Assert.Equal("data.bin", listed.Name);
            Assert.Equal((uint)content.Length, listed.Size);

            var copy = Path.GetTempFileName();
            // The size from the listing is passed on, so the read asks for exactly 5000 bytes.
            Assert.True(service.ReadFile(null, "data.bin", copy, listed.Size));
            Assert.Equal(content, File.ReadAllBytes(copy));

            Assert.True(service.RemoveFile("data.bin"));
            Assert.Empty(service.ListDirectory());
            // Removing a file that is already gone returns false.
            Assert.False(service.RemoveFile("data.bin"));
        }

        [Fact]
        public void DebugMessageArrivesOnAUsbConnection()
        {
            // Host and port are joined as host:port. Port 2000 is the same one the TCP listener
            // uses in DevicesTests.
            Environment.SetEnvironmentVariable("FTDI_STANDIN_ADDRESS", _standIn.Address + ":2000");
            var ftdi = new FTDI();
            uint count = 0;
            ftdi.GetNumberOfDevices(ref count);
            // Exactly one device must be found.
            Assert.Equal(1u, count);
            var nodes = new FTDI.FT_DEVICE_INFO_NODE[count];
            ftdi.GetDeviceList(nodes);

            // The connection managers open USB connections on their worker threads, with no
            // synchronization context.
            SynchronizationContext.SetSynchronizationContext(null);
            var usb = new UsbDeviceConnection(new FTDI());
            var messages = new ConcurrentQueue<DebugMessageReceivedEventArgs>();
            usb.DebugMessageReceived += (device, e) => messages.Enqueue(e);
            // The serial number from the device list opens the connection, and the receiver is
            // started only after opening.
            Assert.True(usb.Open(nodes[0].SerialNumber));
            usb.StartReceiver();
            var store = ShippedParameters();
            // Setting parameter 2 triggers the debug message checked below, which names that
            // parameter.
            store.Get(2).SetValue("True");

            new ParametersService(usb).SetParameters(new[] { store.Get(2) });

            // Messages arrive on the receiver's thread, hence the ConcurrentQueue and the wait.
            Assert.True(StandIn.WaitFor(() => messages.Count > 0));
            Assert.Equal("INFO: parameter 2 set", messages.First().Message);
            usb.Close();
        }
    }
}
