using System;

namespace PrivaZo.ControllerTools.Common.Parameters
{
    /// <summary>
    /// Derived from Parameter Descriptor - contains meta data about parameter and instance
    /// </summary>
    public class NumericParameterDescriptor : ControllerParameterDescriptor
    {
        /// <summary>
        /// Indexed by size in bytes; the zeros fill sizes 0, 3, 5, 6 and 7, which Validate rejects.
        /// </summary>
        private static readonly ulong[] UnsignedMaximums =
        {
            0,
            byte.MaxValue,
            ushort.MaxValue,
            0,
            uint.MaxValue,
            0,
            0,
            0,
            ulong.MaxValue
        };

        private static readonly long[] SignedMinimums =
        {
            0,
            sbyte.MinValue,
            short.MinValue,
            0,
            int.MinValue,
            0,
            0,
            0,
            long.MinValue
        };

        private static readonly long[] SignedMaximums =
        {
            0,
            sbyte.MaxValue,
            short.MaxValue,
            0,
            int.MaxValue,
            0,
            0,
            0,
            long.MaxValue
        };

        public const string ReverseRangeMessage = "MinValue greater than MaxValue";
        public const string RangeExceedsBoundsMessage = "Range set outside limits (determined by size)";
        public const string ScaleOutOfRange = "Scale out of range";
        public const string InvalidSize = "Invalid Size value";



        /// <inheritdoc />
        public NumericParameterDescriptor(NumericParameterType numericType, uint id, string name) : base(ParameterType.Numeric, id, name)
        {
            NumericType = numericType;
            // Size and sign must be set before AssignRange, which uses them to pick the limits.
            BuildSizeAndSign();
            UseUpDownControl = false;
            AssignRange();
        }

        private void BuildSizeAndSign()
        {
            switch (NumericType)
            {
                // Fixed and plain variants map to the same size and sign; only NumericType keeps
                // them apart.
                case NumericParameterType.SignedFixed8Bit:
                    Size = 1;
                    Signed = true;
                    break;
                case NumericParameterType.SignedFixed16Bit:
                    Size = 2;
                    Signed = true;
                    break;
                case NumericParameterType.SignedFixed32Bit:
                    Size = 4;
                    Signed = true;
                    break;
                case NumericParameterType.SignedFixed64Bit:
                    Size = 8;
                    Signed = true;
                    break;
                case NumericParameterType.UnsignedFixed8Bit:
                    Size = 1;
                    Signed = false;
                    break;
                case NumericParameterType.UnsignedFixed16Bit:
                    Size = 2;
                    Signed = false;
                    break;
                case NumericParameterType.UnsignedFixed32Bit:
                    Size = 4;
                    Signed = false;
                    break;
                case NumericParameterType.UnsignedFixed64Bit:
                    Size = 8;
                    Signed = false;
                    break;
                case NumericParameterType.Signed8Bit:
                    Size = 1;
                    Signed = true;
                    break;
                case NumericParameterType.Signed16Bit:
                    Size = 2;
                    Signed = true;
                    break;
                case NumericParameterType.Signed32Bit:
                    Size = 4;
                    Signed = true;
                    break;
                case NumericParameterType.Signed64Bit:
                    Size = 8;
                    Signed = true;
                    break;
                case NumericParameterType.Unsigned8Bit:
                    Size = 1;
                    Signed = false;
                    break;
                case NumericParameterType.Unsigned16Bit:
                    Size = 2;
                    Signed = false;
                    break;
                case NumericParameterType.Unsigned32Bit:
                    Size = 4;
                    Signed = false;
                    break;
                case NumericParameterType.Unsigned64Bit:
                    Size = 8;
                    Signed = false;
                    break;
                default:
                    throw new Exception("Unknown numeric parameter type.");
            }
        }

        /// <summary>
        /// The actual hardware type of the parameter
        /// </summary>
        public NumericParameterType NumericType { get; private set; }

        /// <summary>
        /// The maximum value (unsigned numeric parameters)
        /// </summary>
        public ulong MaxValue { get; set; }
        /// <summary>
        /// The minimum value (unsigned numeric parameters)
        /// </summary>
        public ulong MinValue { get; set; }
        /// <summary>
        /// The minimum value (signed numeric parameters)
        /// </summary>
        public long MinSignedValue { get; set; }
        /// <summary>
        /// The maximum value (signed numeric parameters)
        /// </summary>
        public long MaxSignedValue { get; set; }
        /// <summary>
        /// Signed/Unsigned accessor
        /// </summary>
        public bool Signed { get; protected set; }
        /// <summary>
        /// Exponential scale
        /// </summary>
        public virtual int Scale { get; set; }
        /// <summary>
        /// Retrieves the derived scale factor based on the exponent
        /// </summary>
        public int ScaleFactor => (int) Math.Floor(Math.Pow(10, Scale));


        /// <summary>
        /// Retrieves the minimum value of the current data range
        /// </summary>
        /// <returns>The scaled minimum value</returns>
        public decimal GetMinValue()
        {
            decimal result = default(decimal);

            try
            {
                // Raw limits are kept in device units; dividing by ScaleFactor gives the user
                // value, so raw 1000 at Scale 2 is 10.
                result = Signed ? Convert.ToDecimal(MinSignedValue) : Convert.ToDecimal(MinValue);
            }
            catch (InvalidCastException)
            {
                if (Signed)
                {
                    result = -79228162514264337593543950335m;
                }
            }

            // A ScaleFactor of zero makes this decimal division throw DivideByZeroException.
            return result / ScaleFactor;
        }

        /// <summary>
        /// Retrieves the maximum value of the current data range
        /// </summary>
        /// <returns>The scaled maximum value</returns>
        public decimal GetMaxValue()
        {
            decimal result = default(decimal);

            try
            {
                result = Signed ? Convert.ToDecimal(MaxSignedValue) : Convert.ToDecimal(MaxValue);
            }
            catch (InvalidCastException)
            {
                if (Signed)
                {
                    result = -79228162514264337593543950335m;
                }
            }
            return result / ScaleFactor; ;
        }

        /// <summary>
        /// Sets the minimum value (signed)
        /// </summary>
        /// <param name="value">the value</param>
        public void SetMinValue(long value)
        {
            // A setter that does not match the sign is a silent no-op, so a signed descriptor
            // ignores the ulong overload.
            if (Signed)
            {
                MinSignedValue = value;
            }
        }

        /// <summary>
        /// Sets the minimum value (unsigned)
        /// </summary>
        /// <param name="value">the value</param>
        public void SetMinValue(ulong value)
        {
            if (!Signed)
            {
                MinValue = value;
            }
        }

        /// <summary>
        /// Sets the maximum value (signed)
        /// </summary>
        /// <param name="value">the value</param>
        public void SetMaxValue(long value)
        {
            if (Signed)
            {
                MaxSignedValue = value;
            }
        }

        /// <summary>
        /// Sets the maximum value (unsigned)
        /// </summary>
        /// <param name="value">the value</param>
        public void SetMaxValue(ulong value)
        {
            if (!Signed)
            {
                MaxValue = value;
            }
        }

        /// <summary>
        /// Size - in bytes
        /// </summary>
        public int Size { get; protected set; }

        /// <summary>
        /// UI flag - suggest up/down indicator for UI
        /// </summary>
        public bool UseUpDownControl { get; set; }

        /// <inheritdoc />
        /// <summary>
        /// Creates an instance that can be added to a Parameter Store
        /// </summary>
        /// <returns>A new NumericParameter based on this descriptor</returns>
        public override ControllerParameter CreateStoreInstance()
        {
            return new NumericParameter(this);
        }

        /// <inheritdoc />
        /// <summary>
        /// Validates the parameter descriptor before adding to a store or assigning to a category
        /// </summary>
        /// <returns>returns null on success, or an error message string on failure</returns>
        public override string Validate()
        {
            string validationMessage = null;

            if (Signed)
            {
                // The message text differs from the ReverseRangeMessage constant.
                if (MinSignedValue > MaxSignedValue)
                {
                    validationMessage = "Invalid range (min greater than max)";
                }
            }
            else
            {
                if (MinValue > MaxValue)
                {
                    validationMessage = "Invalid range (min greater than max)";
                }
            }

            // The range is checked first, so the size is reported only when the range passes.
            if (validationMessage == null)
            {
                if (!ValidateSize())
                {
                    validationMessage = InvalidSize;
                }
            }

            return validationMessage;
        }

        /// <summary>
        /// Primary validation function
        /// </summary>
        /// <param name="parameter">Instance to be validated</param>
        /// <returns>null if value is valid, error message as string if not</returns>
        protected string Validate(NumericParameter parameter)
        {
            if (parameter.ValueError)
            {
                return "Unable to retrieve/set value";
            }
            if (!CheckRange(parameter))
            {
                return "Out of range";
            }
            return null;
        }

        /// <inheritdoc />
        /// <summary>
        /// Validates the parameter instance
        /// </summary>
        /// <param name="parameter">Instance to be validated</param>
        /// <returns>null if value is valid, error message as string if not</returns>
        public override string Validate(ControllerParameter parameter)
        {
            var p = parameter as NumericParameter;
            if (p != null)
            {
                return Validate(p);
            }
            throw new ArgumentException("Can only process NumericParameter types", nameof(parameter));
        }

        /// <summary>
        /// Checks the parameter to determine if the value falls within the appropriate range. Useful
        /// when validating values and going through a ValidateValue method as part of a ComboBox or other 
        /// UI element.
        /// </summary>
        /// <param name="parameter">The parameter to check</param>
        /// <returns>True if the parameter falls in the appropriate range</returns>
        protected bool CheckRange(NumericParameter parameter)
        {
            if (Signed)
            {
                return CheckRangeSigned(parameter);
            }

            // The value's bytes are zero-padded to eight, so any width compares as ulong against
            // raw unscaled limits.
            byte[] data = new byte[8];
            Array.Clear(data, 0, data.Length);
            var bytes = parameter.GetBytes();
            Array.Copy(bytes, data, Math.Min(bytes.Length, data.Length));

            ulong value = BitConverter.ToUInt64(data, 0);

            return !(value < MinValue) && !(value > MaxValue);
        }

        /// <summary>
        /// Checks the parameter to determine if the value falls within the appropriate range for a signed type. Useful
        /// when validating values and going through a ValidateValue method as part of a ComboBox or other 
        /// UI element.  
        /// Checks the parameter to determine if the value falls within the appropriate range. Useful
        /// when validating values and going through a ValidateValue method as part of a ComboBox or other 
        /// UI element.
        /// </summary>
        /// <param name="parameter">The parameter to check</param>
        /// <returns>True if the parameter falls in the appropriate range</returns>
        protected bool CheckRangeSigned(NumericParameter parameter)
        {
            var bytes = parameter.GetBytes();

            // The top bit of the last little-endian byte is the sign bit of the stored value.
            int signBit = (bytes[bytes.Length - 1] & 0x80) >> 7;

            byte[] data = new byte[8];
            // This is a bit clunky, as we have to deal with sign bits, too
            Array.Clear(data, 0, data.Length);
            Array.Copy(bytes, data, Math.Min(data.Length, bytes.Length));
            // Negative values are sign-extended with 0xFF so that, for example, one byte 0xFE
            // reads as -2, not 254.
            if ((data.Length > bytes.Length) && (signBit == 1))
            {
                for (int index = bytes.Length; index < data.Length; index++)
                {
                    data.SetValue((byte)0xff, index);
                }
            }

            long value = BitConverter.ToInt64(data, 0);

            return !(value < MinSignedValue) && !(value > MaxSignedValue);
        }

        /// <summary>
        /// Validates the size as a convenience when validating the changes to size
        /// </summary>
        /// <returns>true if the size is 1, 2, 4 or 8 bytes</returns>
        protected bool ValidateSize()
        {
            return Size == 1 || Size == 2 || Size == 4 || Size == 8;
        }

        private void AssignRange()
        {
            // Sizes outside the table leave the limits at their defaults instead of throwing.
            if (Size >= 0 && Size < SignedMinimums.Length)
            {
                if (Signed)
                {
                    MinSignedValue = SignedMinimums[Size];
                    MaxSignedValue = SignedMaximums[Size];
                }
                else
                {
                    MaxValue = UnsignedMaximums[Size];
                    // Unsigned ranges always start at zero; only the maximum depends on size.
                    MinValue = 0;
                }
            }
        }
    }
}
