/*
 * Holds one integer controller value in its raw device form and converts it to and from a scaled
 * decimal. The descriptor fixes the byte size (1, 2, 4 or 8), signedness and a power-of-ten scale,
 * and the decimal seen through Value is the raw integer divided by ScaleFactor. Raw values enter
 * through Update, which decodes device bytes, and through SetValue(decimal), which scales and then
 * re-encodes bytes via GetSizedValue. State lives in _value or _valueSigned, chosen by Signed,
 * plus _bytes, all guarded by _lock.
 */
using System;
using System.Globalization;

namespace PrivaZo.ControllerTools.Common.Parameters
{
    /// <inheritdoc />
    /// <summary>
    /// Controller parameter numeric implementation
    /// </summary>
    public class NumericParameter : ControllerParameter
    {
        /// <inheritdoc />
        public NumericParameter(ControllerParameterDescriptor descriptor)
            : base(descriptor)
        {
            // Only a NumericParameterDescriptor supplies Size, Signed and Scale, which every
            // conversion below relies on.
            if (!(descriptor is NumericParameterDescriptor))
            {
                throw new Exception("Invalid type of descriptor - requires NumericParameterDescriptor instance");
            }
            // Must be assigned before SetDefault, which reads the descriptor to store the initial
            // value and bytes.
            _descriptor = (NumericParameterDescriptor)descriptor;
            // Eight bytes is the widest supported size; Update reuses this buffer as scratch
            // space.
            _sized = new byte[8];
            SetDefault();
        }

        /// <summary>
        /// Descriptor accessor
        /// </summary>
        public NumericParameterDescriptor Descriptor
        {
            get { return _descriptor; }
        }

        /// <inheritdoc />
        public override byte[] GetBytes()
        {
            lock (_lock)
            {
                // Returns the array stored by the latest Update or SetValue; it holds Size bytes
                // after Update but can hold 8 after SetValue when the value did not fit Size.
                return _bytes;
            }
        }

        /// <inheritdoc />
        /// <summary>
        /// Value wrapper
        /// </summary>
        public override object Value
        {
            get
            {
                lock (_lock)
                {
                    var descriptor = Descriptor;

                    // Reads whichever raw field matches Signed and divides by ScaleFactor; with
                    // Scale 2 (ScaleFactor 100) a raw 1234 reads as 12.34m. A negative Scale gives
                    // ScaleFactor 0, and the division then throws DivideByZeroException.
                    return (!_descriptor.Signed ? (IConvertible)_value : _valueSigned).ToDecimal(CultureInfo.InvariantCulture) /
                        (decimal)descriptor.ScaleFactor;

                }
            }
            set
            {
                // The lock is reentrant for the same thread, so the nested locks taken by SetValue
                // and Update below do not block.
                lock (_lock)
                {
                    // Integer types are cast and adjusted in size
                    var newValue = value as IConvertible;

                    // Values that are not IConvertible, null included, are ignored without error.
                    if (newValue != null)
                    {
                        TypeCode typeCode = newValue.GetTypeCode();

                        byte[] hexValue = null;

                        // Integer and floating types become BitConverter bytes that Update treats
                        // as an unscaled raw value, while a Decimal is scaled by SetValue: with
                        // ScaleFactor 100, assigning int 5 stores raw 5 (Value 0.05), but
                        // assigning 5m stores raw 500 (Value 5).
                        switch (typeCode)
                        {
                            // SByte and Byte are widened to a 2-byte short, so Update always
                            // receives at least two bytes.
                            case TypeCode.SByte:
                                hexValue = BitConverter.GetBytes((short) newValue.ToSByte(CultureInfo.InvariantCulture));
                                break;
                            case TypeCode.Byte:
                                hexValue = BitConverter.GetBytes((short)newValue.ToByte(CultureInfo.InvariantCulture));
                                break;
                            case TypeCode.Int16:
                                hexValue = BitConverter.GetBytes(newValue.ToInt16(CultureInfo.InvariantCulture));
                                break;
                            case TypeCode.UInt16:
                                hexValue = BitConverter.GetBytes(newValue.ToUInt16(CultureInfo.InvariantCulture));
                                break;
                            case TypeCode.Int32:
                                hexValue = BitConverter.GetBytes(newValue.ToInt32(CultureInfo.InvariantCulture));
                                break;
                            case TypeCode.UInt32:
                                hexValue = BitConverter.GetBytes(newValue.ToUInt32(CultureInfo.InvariantCulture));
                                break;
                            case TypeCode.Int64:
                                hexValue = BitConverter.GetBytes(newValue.ToInt64(CultureInfo.InvariantCulture));
                                break;
                            case TypeCode.UInt64:
                                hexValue = BitConverter.GetBytes(newValue.ToUInt64(CultureInfo.InvariantCulture));
                                break;
                            // Single and Double pass their IEEE 754 bit pattern, which Update
                            // reads as an integer rather than converting the number.
                            case TypeCode.Single:
                                hexValue = BitConverter.GetBytes(newValue.ToSingle(CultureInfo.InvariantCulture));
                                break;
                            case TypeCode.Double:
                                hexValue = BitConverter.GetBytes(newValue.ToDouble(CultureInfo.InvariantCulture));
                                break;
                            case TypeCode.Decimal:
                                SetValue((Decimal)newValue);
                                break;
                            // These type codes leave the value unchanged and raise no error.
                            case TypeCode.Empty:
                            case TypeCode.Object:
                            case TypeCode.DBNull:
                            case TypeCode.Boolean:
                            case TypeCode.Char:
                            case TypeCode.DateTime:
                            case TypeCode.String:
                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                        // Update copies only the first Size bytes, so on a little-endian machine a
                        // wider source keeps its low-order part: Int32 70000 (bytes 70 11 01 00)
                        // into a 2-byte parameter gives raw 0x1170 = 4464.
                        if (hexValue != null)
                        {
                            Update(hexValue);
                        }
                    }

                }
            }
        }

        /// <inheritdoc />
        /// <summary>
        /// Pretty prints the value - generally used in front end display
        /// </summary>
        /// <returns>Pretty print string of value</returns>
        public override string GetValueString()
        {
            NumericParameterDescriptor descriptor = Descriptor;
            // ScaleFactor is floor(10^Scale), so any negative Scale gives 0; returning empty here
            // avoids dividing by zero in Value.
            if (descriptor.ScaleFactor == 0)
            {
                return string.Empty;
            }

            string units = descriptor.Units;

            if (string.IsNullOrEmpty(units))
            {
                return $"{Value}";
            }
            // Formats with the current culture and appends units after a space, e.g. 12.34 with
            // units V gives "12.34 V".
            return $"{Value} {units}";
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
            decimal test;
            // Parses with the current culture; on failure the stored value is left unchanged.
            bool result = decimal.TryParse(value, out test);
            if (result)
            {
                SetValue(test);
            }
            return result;
        }

        /// <inheritdoc />
        public override void RestoreBytes(byte[] bytes)
        {
            // Restoring is the same decode as reading from the device, starting at offset 0.
            Update(bytes);
        }

        /// <summary>
        /// Sets the value from a decimal
        /// </summary>
        /// <param name="newValue">The new value</param>
        public void SetValue(decimal newValue)
        {
            lock (_lock)
            {
                if (_descriptor.Signed)
                {
                    // The cast truncates toward zero, e.g. 12.345 with ScaleFactor 100 gives
                    // 1234.5 and stores 1234; a product outside the long range throws
                    // OverflowException.
                    _valueSigned = (long)(newValue * _descriptor.ScaleFactor);
                }
                else
                {
                    // Negative inputs are clamped to 0 for unsigned parameters, e.g. -3.2 stores
                    // 0.
                    _value = (ulong)Math.Max(0m, newValue * _descriptor.ScaleFactor);
                }
                // Re-encodes the new raw value into _bytes so that GetBytes agrees with Value.
                GetSizedValue();
            }

        }

        /// <inheritdoc />
        /// <summary>
        /// Updates the value from the byte array specified, 
        /// </summary>
        /// <param name="bytes">the byte array returned from a device</param>
        /// <param name="offset">offset into the array to begin interpreting (optional assumes 0 if not specified)</param>
        /// <returns>Number of bytes processed from the byte array</returns>
        public override int Update(byte[] bytes, int offset = 0)
        {
            if (bytes == null)
            {
                throw new ArgumentNullException(nameof(bytes));
            }

            // Initialize byte array
            Array.Clear(_sized, 0, _sized.Length);
            int bytesProcessed = Math.Min(Descriptor.Size, _sized.Length);
            // Copy bytes 
            bytesProcessed = Math.Min(Descriptor.Size, bytes.Length - offset);
            // Copies at most Size bytes and never past the end of the source; the rest of _sized
            // stays zero, so a short source is zero-extended, e.g. a single 0xFF into a 2-byte
            // unsigned parameter gives 255.
            Array.Copy(bytes, offset, _sized, 0, bytesProcessed);
            // Set value from bytes
            object val = null;
            // BitConverter follows the machine's byte order (little-endian on common platforms);
            // any Size other than 1, 2, 4 or 8 throws below.
            switch (_descriptor.Size)
            {
                case 1:
                    if (_descriptor.Signed)
                    {
                        val = default(sbyte);
                        val = (sbyte) _sized[0];
                    }
                    else
                    {
                        val = _sized[0];
                    }
                    break;
                case 2:
                    if (_descriptor.Signed)
                    {
                        val = BitConverter.ToInt16(_sized, 0);
                    }
                    else
                    {
                        val = BitConverter.ToUInt16(_sized, 0);
                    }
                    break;
                case 4:
                    if (_descriptor.Signed)
                    {
                        val = BitConverter.ToInt32(_sized, 0);
                    }
                    else
                    {
                        val = BitConverter.ToUInt32(_sized, 0);
                    }
                    break;
                case 8:
                    if (_descriptor.Signed)
                    {
                        val = BitConverter.ToInt64(_sized, 0);
                    }
                    else
                    {
                        val = BitConverter.ToUInt64(_sized, 0);
                    }
                    break;
                default:
                    throw new InvalidOperationException("Unknown integer size");
            }
            lock (_lock)
            {
                // A fresh array of exactly Size bytes is stored, so _bytes never shares _sized,
                // which the next Update clears.
                byte[] sizedBytes = new byte[_descriptor.Size];
                Array.Copy(_sized, sizedBytes, sizedBytes.Length);
                _bytes = sizedBytes;
                if (_descriptor.Signed)
                {
                    // Values are widened to 64 bits for storage; only the field matching Signed is
                    // written, and the other keeps its earlier content.
                    _valueSigned = Convert.ToInt64(val);
                }
                else
                {
                    _value = Convert.ToUInt64(val);
                }
            }

            return bytesProcessed;
        }


        /// <summary>
        /// Narrows the stored 64-bit raw value to Size and writes its bytes to _bytes; callers hold
        /// _lock around it, as SetValue does.
        /// </summary>
        private object GetSizedValue()
        {
            object result = null;
            try
            {
                // A Size other than 1, 2, 4 or 8 matches no case and leaves _bytes unchanged.
                switch (_descriptor.Size)
                {
                    case 1:
                        if (_descriptor.Signed)
                        {
                            result = Convert.ToSByte(_valueSigned);
                            // unchecked keeps the two's-complement byte of a negative value, e.g.
                            // -2 becomes 0xFE.
                            _bytes = new[] { unchecked((byte)(sbyte)result) };
                        }
                        else
                        {
                            result = Convert.ToByte(_value);
                            _bytes = new[] { (byte)result };
                        }
                        break;
                    case 2:
                        if (_descriptor.Signed)
                        {
                            result = Convert.ToInt16(_valueSigned);
                            _bytes = BitConverter.GetBytes((short)result);
                        }
                        else
                        {
                            result = Convert.ToUInt16(_value);
                            _bytes = BitConverter.GetBytes((ushort)result);
                        }
                        break;
                    case 4:
                        if (_descriptor.Signed)
                        {
                            result = Convert.ToInt32(_valueSigned);
                            _bytes = BitConverter.GetBytes((int)result);
                        }
                        else
                        {
                            result = Convert.ToUInt32(_value);
                            _bytes = BitConverter.GetBytes((uint)result);
                        }
                        break;
                    case 8:
                        if (_descriptor.Signed)
                        {
                            result = Convert.ToInt64(_valueSigned);
                            _bytes = BitConverter.GetBytes((long)result);
                        }
                        else
                        {
                            result = _value;
                            _bytes = BitConverter.GetBytes((ulong)result);
                        }
                        break;
                }
            }
            catch (OverflowException)
            {
                // When the raw value does not fit Size, Convert throws and the full 8-byte form is
                // stored instead, e.g. unsigned raw 300 in a 1-byte parameter yields an 8-byte
                // _bytes array.
                if (_descriptor.Signed)
                {
                    result = Convert.ToInt64(_valueSigned);
                    _bytes = BitConverter.GetBytes((long)result);
                }
                else
                {
                    result = _value;
                    _bytes = BitConverter.GetBytes((ulong)result);
                }
            }

            return result;
        }

        /// <summary>
        /// Picks the initial value from the descriptor's scaled range: the minimum when the range
        /// is all non-negative or all negative, otherwise 0, e.g. -40..120 starts at 0 and 10..50
        /// starts at 10.
        /// </summary>
        private void SetDefault()
        {
            var descriptor = Descriptor;

            // These limits are already divided by ScaleFactor, and SetValue multiplies them back
            // into raw units.
            decimal min = descriptor.GetMinValue();
            decimal max = descriptor.GetMaxValue();

            if (min >= 0)
            {
                SetValue(min);                
            }
            else
            {
                if (max < 0)
                {
                    SetValue(min);
                }
                else
                {
                    SetValue(0m);
                }
            }
        }

        /// <summary>
        /// Retrieves a string which represents the export value for the current object
        /// </summary>
        /// <returns>The export string (generally tab delimited) containing just the value</returns>
        public override string ExportValue()
        {
            // Same zero-ScaleFactor guard as GetValueString; the export holds only the number,
            // without units, formatted with the current culture.
            if (Descriptor.ScaleFactor == 0)
            {
                return string.Empty;
            }
            return $"{Value}";
        }

        /// <summary>
        /// Imports a string by parsing it as the appropriate fields and assigning the value
        /// </summary>
        /// <param name="importText">The string to import</param>
        /// <returns>true if parsed successfully</returns>
        public override bool ImportValue(string importText)
        {
            decimal newValue;
            // Parses with the current culture, matching ExportValue's formatting on the same
            // machine, and SetValue scales the parsed number.
            bool result = decimal.TryParse(importText, out newValue);
            if (result)
            {
                SetValue(newValue);
            }
            return result;
        }

        /// <summary>
        /// Typed reference to the base descriptor, set once in the constructor.
        /// </summary>
        private readonly NumericParameterDescriptor _descriptor;
        private byte[] _sized;
        /// <summary>
        /// Raw unsigned value, meaningful only when Signed is false.
        /// </summary>
        protected ulong _value;
        /// <summary>
        /// Raw signed value, meaningful only when Signed is true.
        /// </summary>
        protected long _valueSigned;
        /// <summary>
        /// Encoded raw bytes returned by GetBytes, replaced on each Update or SetValue.
        /// </summary>
        protected byte[] _bytes;

        /// <summary>
        /// Guards the raw fields and _bytes; it is protected so derived types can take the same
        /// lock.
        /// </summary>
        protected object _lock = new object();
    }
}
