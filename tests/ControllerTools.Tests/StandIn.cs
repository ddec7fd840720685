using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using ControllerStandIn;
using PrivaZo.ControllerTools.Communication;
using PrivaZo.ControllerTools.Services;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ControllerTools.Tests
{
    /// <summary>
    /// The controller stand-in on its own loopback address (port 2000, as the TCP transport
    /// uses), serving a temporary folder, and the TCP connection the program discovers to it.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        private static int _next = new Random().Next(2, 200);

        static StandIn()
        {
            // The USB path (the FTDI stand-in) finds no adapter unless a test points it at its
            // stand-in, whatever else listens on this machine.
            Environment.SetEnvironmentVariable("FTDI_STANDIN_ADDRESS", "127.0.0.1:1");
        }

        public StandIn()
        {
            Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid())).FullName;
            Address = "127.0.0." + Interlocked.Increment(ref _next);
            Controller = new Controller(Folder, "SN-TEST-7", "Bench");
            Controller.Listen(IPAddress.Parse(Address), 2000);
        }

        public string Folder { get; private set; }
        public string Address { get; private set; }
        public Controller Controller { get; private set; }

        /// <summary>
        /// Runs the TCP enumerator as the connection manager does, until the stand-in answered.
        /// </summary>
        public TcpDeviceConnection Discover()
        {
            var enumerator = new TcpDeviceEnumerator(new DeviceRepository(), new PeriodicBackgroundExecutionModel(5), Address);
            enumerator.GetConnectedDevices();
            Assert.True(WaitFor(() => enumerator.DiscoveredDevices.Count > 0 &&
                                      enumerator.DiscoveredDevices[0].ControllerInformation.IsDeviceNameSet()));
            return (TcpDeviceConnection)enumerator.DiscoveredDevices.Single();
        }

        public static bool WaitFor(Func<bool> condition, int milliseconds = 10000)
        {
            var end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                Thread.Sleep(20);
            }
            return true;
        }

        public void Dispose()
        {
            Controller.Stop();
        }
    }
}
