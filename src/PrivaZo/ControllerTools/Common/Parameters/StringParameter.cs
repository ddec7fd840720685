using System;
using System.Linq;
using System.Text;
using PrivaZo.ControllerTools.Common.Parameters;
using NLog;

namespace PrivaZo.ControllerTools.Common.Parameters
{
    /// <summary>
    /// Holds a text setting read from device bytes as ASCII; the value is never null once set,
    /// since the setter rejects anything that is not a string.
    /// </summary>
    public class StringParameter : ControllerParameter
    {
        private readonly object _lock = new object();
        private string _value;
        public StringParameter(ControllerParameterDescriptor descriptor) : base(descriptor)
        {
            MaximumLength = Int32.MaxValue;
            MinimumLength = 0;
        }

        public int MaximumLength { get; set; }
        public int MinimumLength { get; set; }

        public override object Value
        {
            get { lock (_lock) return _value; }
            set
            {
                var v = value as string;
                if (v != null)
                {
                    lock (_lock)
                    {
                        _value = v;
                    }
                }
                else throw new ArgumentException("unexpected type for value setter, expected string");
            }
        }

        public override int Update(byte[] source, int offset = 0)
        {
            // The string runs to its NUL, or without one to the end of the buffer.
            var size = source.Count() - offset;

            var str = Encoding.ASCII.GetString(source, offset, size);
            // Search for the delimiter and terminate string.

            var delimIndex = str.IndexOf('\0');
            // Text after the first NUL is left for whatever follows. For example, bytes "AB\0CD"
            // give "AB", and 3 bytes are reported as consumed.
            if (delimIndex > -1)
            {
                str = str.Substring(0, delimIndex);
                size = delimIndex + 1;
            }

            Value = str;

            // Returns the byte count read from the buffer, the NUL included, not the length of the
            // stored string.
            return size;
        }

        public override void RestoreBytes(byte[] bytes)
        {
            Update(bytes, 0);
        }

        public override byte[] GetBytes()
        {
            // Throws if no value has been set yet, because the cast yields null.
            return Encoding.ASCII.GetBytes((string)Value);
        }

        public override bool SetValue(string value)
        {
            Value = value;
            return true;
        }

        public override string ExportValue()
        {
            return (string)Value;
        }

        public override bool ImportValue(string importText)
        {
            Value = importText;
            return true;
        }
    }
}
