/*
 * Converts a stream of length-prefixed protobuf records into CSV text. Each record is a two-byte
 * length followed by a DataLogEntry that protobuf-net decodes. A header row is written only for
 * the first record of the first file. Each record then becomes one row: a date, a time, and one
 * cell per parameter. Row times come from the record's packed date and time, or from fileTime when
 * the first record lacks them, plus the milliseconds elapsed since the first record's offset. Any
 * format other than "CSV" reads through the stream and returns an empty string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using datalogging;
using PrivaZo.ControllerTools.Common.Parameters;

namespace ProtogenPortable
{
    public class Protobuf
    {
        public string Deserialize(Stream stream, string format, DateTime? fileTime, IList<ParameterCategory> parameterNames, bool firstFile)
        {
            StringBuilder ret = new StringBuilder();
            bool first = true;
            DateTime timestampUtc = new DateTime();
            UInt32? firstLogTime = 0;
            UInt32? elapsedTime = 0;
            while (stream.Position < stream.Length)
            {
                byte[] bytes = new byte[2];
                stream.Read(bytes, 0, bytes.Length);
                // BitConverter reads the prefix in the machine's byte order, which is
                // little-endian on x86 and x64, so bytes 0x10 0x00 give a 16-byte record.
                int length = BitConverter.ToUInt16(bytes, 0);
                byte[] data = new byte[length];
                stream.Read(data, 0, data.Length);
                DataLogEntry entry = ProtoBuf.Serializer.Deserialize<DataLogEntry>(new MemoryStream(data));


                if (format == "CSV")
                {
                    // Header columns follow the first record's parameter order. Each id is matched
                    // against every category and its direct subcategories, so an unmatched id adds
                    // no column and an id found twice adds two.
                    if(firstFile && first)
                    {
                        ret.AppendFormat("Date,Time");

                        foreach (ParameterEntry p in entry.parameters)
                        {
                            foreach (ParameterCategory pc in parameterNames)
                            {
                                foreach (ParameterCategory mc in pc.Categories)
                                {
                                    for (Int32 i = 0; i < mc.Parameters.Count; ++i)
                                    {
                                        if (mc.Parameters.ElementAt(i).Id == p.paramID)
                                        {
                                            ret.AppendFormat(",{0}", mc.Parameters.ElementAt(i).Name);
                                        }
                                    }
                                }

                                for (Int32 i = 0; i < pc.Parameters.Count; ++i)
                                {
                                    if (pc.Parameters.ElementAt(i).Id == p.paramID)
                                    {
                                        ret.AppendFormat(",{0}", pc.Parameters.ElementAt(i).Name);
                                    }
                                }
                            }
                        }

                        ret.AppendFormat("{0}", System.Environment.NewLine);
                    }

                    if(first)
                    {
                        first = false;
                        if (!(entry.date != null && entry.time != null))
                        {

                            // When the first record has no packed date and time, fileTime must
                            // hold a value, or .Value throws InvalidOperationException.
                            timestampUtc = fileTime.Value;
                        }

                        firstLogTime = entry.millisecond_offset;
                    }

                    if (entry.date != null && entry.time != null)
                    {
                        // Day is in bits 0–4, the zero-based month in bits 5–8, and the year from
                        // bit 9 up; a month field above 11 makes the DateTime constructor throw.
                        Int32 year = (int)(entry.date >> 9);
                        Int32 month = (int)((entry.date >> 5) & 0xF) + 1;
                        Int32 day = (int)(entry.date & 0x1F);

                        // Time is milliseconds since midnight, so 3723004 gives 01:02:03.004; Days
                        // is dropped, so a value past one day wraps.
                        TimeSpan time = TimeSpan.FromMilliseconds(Convert.ToDouble(entry.time));

                        timestampUtc = new DateTime(year, month, day, time.Hours, time.Minutes, time.Seconds, time.Milliseconds);
                    }

                    elapsedTime = entry.millisecond_offset - firstLogTime;
                    // The offset is added to a copy of the base stamp, so the base stays the same
                    // from one row to the next when records carry no date and time.
                    DateTime rowTimestampUtc = timestampUtc.AddMilliseconds(Convert.ToDouble(elapsedTime));

                    // Both strings follow the current thread culture.
                    ret.AppendFormat("{0},{1}",
                                     rowTimestampUtc.ToShortDateString(),
                                     rowTimestampUtc.ToLongTimeString());

                    foreach(ParameterEntry p in entry.parameters)
                    {
                        // Index 0, the id, is skipped, and unset nullables format as empty, so a
                        // cell shows only the value present: a u32_value of 42 alone gives ",42".
                        ret.AppendFormat(",{1}{2}{3}{4}{5}{6}{7}",
                                         p.paramID,
                                         p.bool_value,
                                         p.u32_value,
                                         p.s32_value,
                                         p.u64_value,
                                         p.s64_value,
                                         p.float_value,
                                         p.double_value);
                    }

                    ret.AppendFormat("{0}", System.Environment.NewLine);

                }
            }

            return ret.ToString();
        }
    }

}
