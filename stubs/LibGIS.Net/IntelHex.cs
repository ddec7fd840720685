// Stand-in for LibGIS.Net's Intel HEX reader, which no registry serves. It does the real work:
// reads one record per line (":LLAAAATT<data>CC"), checks the checksum, and reports a bad
// record or the end of the stream through a non-zero Status.
using System;
using System.Globalization;
using System.IO;

namespace LibGIS.Net
{
    public class IntelHexStructure
    {
        public ushort address;
        public byte[] data = new byte[IntelHex.MaxDataLength];
        public int dataLen;
        public int type;
    }

    public class IntelHex
    {
        public const int MaxDataLength = 255;

        public enum RECORD_TYPE
        {
            RTYPE_DATA = 0,
            RTYPE_EOF = 1,
            RTYPE_EXT_SEG_ADDR = 2,
            RTYPE_START_SEG_ADDR = 3,
            RTYPE_EXT_LINEAR_ADDR = 4,
            RTYPE_START_LINEAR_ADDR = 5,
        }

        public const int StatusOk = 0;
        public const int StatusEndOfStream = 1;
        public const int StatusInvalidRecord = 2;
        public const int StatusChecksumMismatch = 3;

        /// <summary>
        /// The result of the last Read: StatusOk when it gave a record.
        /// </summary>
        public int Status { get; private set; }

        /// <summary>
        /// Reads the next record, skipping blank lines; null with a non-zero Status at the end of
        /// the stream or on a record that is not Intel HEX.
        /// </summary>
        public IntelHexStructure Read(StreamReader reader)
        {
            string line;
            do
            {
                line = reader.ReadLine();
                if (line == null)
                {
                    Status = StatusEndOfStream;
                    return null;
                }
                line = line.Trim();
            } while (line.Length == 0);

            var bytes = Decode(line);
            if (bytes == null || bytes.Length < 5 || bytes.Length != bytes[0] + 5)
            {
                Status = StatusInvalidRecord;
                return null;
            }

            byte sum = 0;
            foreach (var b in bytes)
            {
                sum += b;
            }
            if (sum != 0)
            {
                Status = StatusChecksumMismatch;
                return null;
            }

            var record = new IntelHexStructure
            {
                dataLen = bytes[0],
                address = (ushort)((bytes[1] << 8) | bytes[2]),
                type = bytes[3]
            };
            Array.Copy(bytes, 4, record.data, 0, record.dataLen);
            Status = StatusOk;
            return record;
        }

        private static byte[] Decode(string line)
        {
            if (line[0] != ':' || line.Length % 2 == 0)
            {
                return null;
            }

            var bytes = new byte[(line.Length - 1) / 2];
            for (var i = 0; i < bytes.Length; i++)
            {
                if (!byte.TryParse(line.Substring(1 + 2 * i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out bytes[i]))
                {
                    return null;
                }
            }

            return bytes;
        }
    }
}
