using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using PrivaZo.ControllerTools.Communication;
using Xunit;

namespace ControllerTools.Tests
{
    public class ReprogrammingTests : IDisposable
    {
        private readonly StandIn _standIn = new StandIn();

        public void Dispose()
        {
            _standIn.Dispose();
        }

        /// <summary>
        /// Builds an Intel HEX record: data length, address high and low byte, record type, data,
        /// then the low byte of the negated sum. Record(1, 0) sums to 1, so its checksum is 0xFF
        /// and it gives ":00000001FF".
        /// </summary>
        private static string Record(int type, int address, params byte[] data)
        {
            var bytes = new List<byte> { (byte)data.Length, (byte)(address >> 8), (byte)address, (byte)type };
            bytes.AddRange(data);
            bytes.Add((byte)(-bytes.Sum(b => b) & 0xFF));
            return ":" + string.Concat(bytes.Select(b => b.ToString("X2")));
        }

        /// <summary>
        /// An Intel HEX image of 64 bytes at 0x08004000, in four data records.
        /// </summary>
        internal static string WriteHexFile(out byte[] image)
        {
            image = Enumerable.Range(0, 64).Select(i => (byte)(i * 3 + 1)).ToArray();
            var lines = new StringBuilder();
            // A type 4 record sets the upper address to 0x0800, so data at 0x4000 lands at
            // 0x08004000.
            lines.AppendLine(Record(4, 0, 0x08, 0x00));
            for (var offset = 0; offset < image.Length; offset += 16)
            {
                // Sixteen bytes per record make four data records for the 64-byte image.
                lines.AppendLine(Record(0, 0x4000 + offset, image.Skip(offset).Take(16).ToArray()));
            }
            lines.AppendLine(Record(1, 0));
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".hex");
            File.WriteAllText(file, lines.ToString());
            return file;
        }

        private ReprogrammingResultCode Reprogram(string file)
        {
            // The presenter starts the service from the UI; its worker reports on no context here.
            SynchronizationContext.SetSynchronizationContext(null);
            var service = new ReprogrammingService(_standIn.Discover(), file);
            var completed = new ManualResetEventSlim();
            service.ReprogrammingCompleted += (sender, e) => completed.Set();
            // Initialize is called before DoReprogramming, and completion is awaited for at most
            // 20 seconds.
            service.Initialize();
            service.DoReprogramming();
            Assert.True(completed.Wait(20000));
            return service.ReprogrammingResult;
        }

        [Fact]
        public void HexFileIsProgrammed()
        {
            byte[] image;
            var file = WriteHexFile(out image);

            Assert.Equal(ReprogrammingResultCode.Success, Reprogram(file));
            Assert.Contains(string.Format("{0} bytes from 0x08004000", image.Length), _standIn.Controller.DescribeImage());
        }

        [Fact]
        public void FileWithABrokenChecksumIsRefused()
        {
            byte[] image;
            var file = WriteHexFile(out image);
            var lines = File.ReadAllLines(file);
            // lines[2] is the second data record; its checksum 0x28 is replaced by 00.
            lines[2] = lines[2].Substring(0, lines[2].Length - 2) + "00";
            File.WriteAllLines(file, lines);

            Assert.Equal(ReprogrammingResultCode.FailedUnknown, Reprogram(file));
        }
    }
}
