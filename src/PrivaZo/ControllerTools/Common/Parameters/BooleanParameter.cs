using System;
using System.Globalization;

namespace PrivaZo.ControllerTools.Common.Parameters
{
    /// <summary>
    /// Boolean controller parameter derived from ControllerParameter
    /// </summary>
    public class BooleanParameter : ControllerParameter
    {
        

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="descriptor">The descriptor instance</param>
        public BooleanParameter(BooleanParameterDescriptor descriptor) : base(descriptor)
        {
        }

        /// <summary>
        /// Value property
        /// </summary>
        public override object Value
        {
            // Reads and writes share one lock object, so a reader never sees a value half way
            // through an assignment.
            get
            {
                lock (_lock)
                {
                    return _currentValue;
                }
            }
            set
            {
                // Must be nullable or we get the ValueType of Boolean
                bool? newValue = value as bool?;
                if (newValue != null)
                {
                    lock (_lock)
                    {
                        _currentValue = (bool)newValue;
                    }
                }
                else
                {
                    // Strings take this path too, so "True" or "false" convert, while any other
                    // text makes ToBoolean throw a FormatException.
                    if (value is IConvertible)
                    {
                        lock (_lock)
                        {
                            _currentValue = ((IConvertible)value).ToBoolean(CultureInfo.InvariantCulture);
                        }
                    }
                    else
                    {
                        // Null and values that are not IConvertible end here and leave the current
                        // value unchanged.
                        throw new ArgumentException("Expected a valid boolean for value");
                    }
                }
                
            }
        }

        /// <summary>
        /// Updates the value from the byte array specified, 
        /// </summary>
        /// <param name="source">the byte array returned from a device</param>
        /// <param name="offset">offset into the array to begin interpreting (optional assumes 0 if not specified)</param>
        /// <returns>Number of bytes processed from the byte array</returns>
        public override int Update(byte[] source, int offset = 0)
        {
            // One byte is read; any non-zero byte at the offset counts as true.
            bool result = BitConverter.ToBoolean(source, offset);
            Value = result;
            // Reports the byte count of a serialized bool, one byte, so callers can advance their
            // offset through a device buffer.
            return BitConverter.GetBytes(result).Length;
        }

        /// <summary>
        /// Retrieves the bytes that represent this parameter
        /// </summary>
        /// <returns>Array of bytes representing the parameter</returns>
        public override byte[] GetBytes()
        {
            return BitConverter.GetBytes((bool)Value);
        }

        /// <summary>
        /// Restores the current value to the parameter from the supplied byte array
        /// </summary>
        /// <param name="bytes">byte array to restore to parameter</param>
        public override void RestoreBytes(byte[] bytes)
        {
            // Restore always reads from offset zero of the supplied array.
            Update(bytes);
        }

        /// <summary>
        /// Attempts to set value of parameter from a string type. 
        /// Not recommended, as it exists primarily as validation that value is determined gracefully.
        /// Use is not required, as enumerations are generally used to restore from the controller
        /// </summary>
        /// <param name="value">String representation of value</param>
        /// <returns>true if string value was accepted and parameter was updated</returns>
        public override bool SetValue(string value)
        {
            bool newValue;
            bool success = bool.TryParse(value, out newValue);
            if (success)
            {
                Value = newValue;
            }
            return success;
        }

        /// <summary>
        /// Pretty prints the value - generally used in front end display
        /// </summary>
        /// <returns>Pretty print string of value</returns>
        public override string GetValueString()
        {
            BooleanParameterDescriptor bpDescriptor = (BooleanParameterDescriptor)DescriptorInstance;
            string result;
            // Reads the field without taking the lock, unlike the Value getter.
            if (_currentValue)
            {
                result = bpDescriptor.OnLabel;
            }
            else
            {
                result = bpDescriptor.OffLabel;
            }
            return result;
        }

        /// <summary>
        /// Provides a string which represents the export value for the current object
        /// </summary>
        /// <returns>The export string containing just the value</returns>
        public override string ExportValue()
        {
            // bool.ToString gives "True" or "False", which bool.TryParse in ImportValue reads
            // back.
            return _currentValue.ToString();
        }

        /// <summary>
        /// Attempts to import the value from the supplied text
        /// </summary>
        /// <param name="importText">The string to import</param>
        /// <returns>true if parsed successfully</returns>
        public override bool ImportValue(string importText)
        {
            bool newValue;
            bool success = bool.TryParse(importText, out newValue);
            if (success)
            {
                Value = newValue;
            }
            return success;
        }

        private bool _currentValue;

        private readonly object _lock = new object();
    }
}
