/*
 * Builds data logs in memory in the record format the parser reads, then checks that
 * Protobuf.Deserialize turns them into CSV whose header holds parameter names from the shipped
 * configuration. WriteLog produces the bytes and Row produces an expected CSV line.
 * DataLoggingTests also uses both, to seed log files and to check downloads.
 */
using System;
using System.IO;
using datalogging;
using ProtogenPortable;
using Xunit;

namespace ControllerTools.Tests
{
    public class DataLogTests
    {
        /// <summary>
        /// A data log as the controller writes it: records of a two-byte length and a protobuf DataLogEntry.
        /// </summary>
        internal static byte[] WriteLog(DateTime start, params int[] temperatures)
        {
            return WriteLog(start, true, temperatures);
        }

        /// <summary>
        /// Undated records carry only their offset in milliseconds, a second apart.
        /// </summary>
        internal static byte[] WriteLog(DateTime start, bool dated, int[] temperatures)
        {
            var log = new MemoryStream();
            for (var i = 0; i < temperatures.Length; i++)
            {
                // Records are one second apart, so record i is stamped start plus i seconds.
                var time = start.AddSeconds(i);
                // The date packs the year from bit 9 up, the zero-based month in bits 5 to 8 and
                // the day in bits 0 to 4, so month 3, day 21 gives (Y<<9) | 64 | 21. Time is
                // milliseconds since midnight, so 12:34:56 gives 45296000.
                var entry = dated ? new DataLogEntry
                {
                    date = (uint)((time.Year << 9) | ((time.Month - 1) << 5) | time.Day),
                    time = (uint)time.TimeOfDay.TotalMilliseconds
                } : new DataLogEntry { millisecond_offset = (uint)(i * 1000) };
                // Parameter 5 carries the signed temperature and parameter 1 a fixed 250, which
                // Row puts in its last column.
                entry.parameters.Add(new ParameterEntry { paramID = 5, s32_value = temperatures[i] });
                entry.parameters.Add(new ParameterEntry { paramID = 1, u32_value = 250 });
                var record = new MemoryStream();
                ProtoBuf.Serializer.Serialize(record, entry);
                // Each record is prefixed by its length as two bytes from BitConverter, in the
                // machine's byte order. The ushort cast keeps only the low 16 bits of the length.
                log.Write(BitConverter.GetBytes((ushort)record.Length), 0, 2);
                record.WriteTo(log);
            }
            return log.ToArray();
        }

        internal static string Row(DateTime time, int temperature)
        {
            // Date and time use the current culture's short date and long time formats, so these
            // rows match only output formatted the same way.
            return string.Format("{0},{1},{2},250", time.ToShortDateString(), time.ToLongTimeString(), temperature);
        }

        [Fact]
        public void DataLogTurnsIntoCsvWithTheParameterNamesAsHeader()
        {
            var configuration = ConfigurationTests.LoadShipped().GetConfiguration();
            var start = new DateTime(2026, 3, 21, 12, 34, 56);

            // The file time is null here because every record carries its own date and time. The
            // parameter tree supplies the column names.
            var csv = new Protobuf().Deserialize(new MemoryStream(WriteLog(start, 215, -15)), "CSV", null, configuration.Parameters, true);

            // RemoveEmptyEntries drops a trailing empty line, leaving the header plus one row per
            // record.
            var lines = csv.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(new[] { "Date,Time,Temperature,Setpoint", Row(start, 215), Row(start.AddSeconds(1), -15) }, lines);

            // Undated records are stamped from the file's time plus their offset.
            csv = new Protobuf().Deserialize(new MemoryStream(WriteLog(start, false, new[] { 1, 2, 3 })), "CSV", start, configuration.Parameters, false);
            // Index 2 is the third record: its 2000 ms offset added to start gives start plus two
            // seconds, with temperature 3.
            Assert.Equal(Row(start.AddSeconds(2), 3), csv.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries)[2]);
        }
    }
}
