using System;
using System.Linq;
using NLog;

namespace PrivaZo.ControllerTools.Common.Parameters
{
    /// <summary>
    /// Portion of enumeration support within controller parameters (Parameter class)
    /// </summary>
    public class EnumerationParameter : ControllerParameter
    {
        /// <summary>
        /// Shared by every enumeration instance; used only to log values that do not match an
        /// option.
        /// </summary>
        private static readonly Logger Log = LogManager.GetLogger("EnumerationParameter");
        private ControllerParameter _underlyingInstance;
        private EnumerationParameterOption _currentValue;

        private object _lock = new object();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="descriptor">The descriptor associated with the parameter</param>
        public EnumerationParameter(ControllerParameterDescriptor descriptor) : base(descriptor)
        {
            if (!(descriptor is EnumerationParameterDescriptor))
            {
                throw new ArgumentException("Expected descriptor of type EnumerationParameterDescriptor, received " + descriptor.GetType().FullName, nameof(descriptor));
            }
            // The stored value lives in a parameter built from the base descriptor; this class
            // maps it to named options.
            _underlyingInstance = ((EnumerationParameterDescriptor) descriptor).BaseTypeDescriptor.CreateStoreInstance();
        }

        /// <summary>
        /// Gets/sets the value as an object
        /// </summary>
        public override object Value
        {
            get
            {
                // Only a numeric base type gives a value; any other base type reads back as null.
                var numericInstance = _underlyingInstance as NumericParameter;
                if (numericInstance != null)
                {
                    var value = numericInstance.Value;
                    // Widening to long or ulong lets the value be compared with options stored as
                    // any integer type.
                    if (numericInstance.Descriptor.Signed)
                    {
                        return Convert.ToInt64(value);
                    }
                    else
                    {
                        return Convert.ToUInt64(value);
                    }
                }

                return null;
            }
            set
            {
                // The value is set and the matching option refreshed under one lock, so the two
                // never disagree for readers of this instance.
                lock (_lock)
                {
                    _underlyingInstance.Value = value;
                    RefreshCurrentOption();
                }

            }
        }

        public EnumerationParameterDescriptor Descriptor
        {
            get { return this.DescriptorInstance as EnumerationParameterDescriptor ; }
        } 

        /// <summary>
        /// Finds the first option whose value equals the current numeric value; with no match the
        /// current option becomes null.
        /// </summary>
        private void RefreshCurrentOption()
        {
            var parameter = _underlyingInstance as NumericParameter;
            if (parameter != null)
            {
                var currentValue = parameter.Value;
                if (parameter.Descriptor.Signed)
                {
                    _currentValue = Descriptor.AllowedValues.FirstOrDefault(
                        option =>
                        {
                            try
                            {
                                // An option value that cannot fit in long is logged and skipped,
                                // so one bad option does not stop the search.
                                return Convert.ToInt64(option.Value) == Convert.ToInt64(currentValue);
                            }
                            catch (OverflowException e)
                            {
                                Log.Error(e, "Overflow exception");
                                return false;
                            }
                        });
                }
                else
                {
                    _currentValue = Descriptor.AllowedValues.FirstOrDefault(option =>
                    {
                        try
                        {
                            // Negative option values overflow ulong here and are skipped for
                            // unsigned base types.
                            return Convert.ToUInt64(option.Value) == Convert.ToUInt64(currentValue);
                        }
                        catch (OverflowException e)
                        {
                            Log.Error(e, "Overflow exception");
                            return false;
                        }
                    });
                }

            }
        }

        /// <summary>
        /// Updates the value from the byte array specified, 
        /// </summary>
        /// <param name="source">the byte array returned from a device</param>
        /// <param name="offset">offset into the array to begin interpreting (optional assumes 0 if not specified)</param>
        /// <returns>Number of bytes processed from the byte array</returns>
        public override int Update(byte[] source, int offset)
        {
            int bytesRead = _underlyingInstance.Update(source, offset);

            // After reading, the current option is refreshed from the decoded value; with no
            // matching option it becomes null and the read value stays as decoded.
            try
            {
                RefreshCurrentOption();
            }
            catch (NullReferenceException e)
            {
                Log.Warn(e, "Enumeration value was null.");
                // Don't apply value attempt - unknown value for enumeration - use default
            }
            // Returns the count from the base parameter so callers can advance through a device
            // buffer.
            return bytesRead;
        }

        /// <summary>
        /// Retrieves the bytes that represent this parameter
        /// </summary>
        /// <returns>Array of bytes representing the parameter</returns>
        public override byte[] GetBytes()
        {
            return _underlyingInstance.GetBytes();
        }

        /// <summary>
        /// Restores the current value to the parameter from the supplied byte array
        /// </summary>
        /// <param name="bytes">byte array to restore to parameter</param>
        public override void RestoreBytes(byte[] bytes)
        {
            // The option is refreshed here, so GetValueString shows the option for the restored
            // value.
            _underlyingInstance.RestoreBytes(bytes);
            RefreshCurrentOption();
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
            EnumerationParameterDescriptor descriptor = this.Descriptor;
            if (descriptor != null)
            {
                // Names are compared exactly and case-sensitively; the first matching option wins.
                EnumerationParameterOption option =
                    descriptor.AllowedValues.FirstOrDefault(v => v.Name == value);

                if (option != null)
                {
                    Value = option.Value;
                    return true;
                }

            }
            return false;
        }

        /// <summary>
        /// Returns the value in string form
        /// </summary>
        /// <returns>The name of the current option, or an empty string</returns>
        public override string GetValueString()
        {
            if (_currentValue != null)
            {
                return _currentValue.Name;
            }

            return string.Empty;
        }

        /// <summary>
        /// Retrieves a string which represents the export value for the current object
        /// </summary>
        /// <returns>The export string (generally tab delimited) containing just the value</returns>
        public override string ExportValue()
        {
            // The cast assumes a numeric base type; any other base type throws
            // InvalidCastException.
            return ((NumericParameter) _underlyingInstance).ExportValue();
        }

        /// <summary>
        /// Imports a string by parsing it as the appropriate fields and assigning the value
        /// </summary>
        /// <param name="importText">The string to import</param>
        /// <returns>true if parsed successfully</returns>
        public override bool ImportValue(string importText)
        {
            var result = _underlyingInstance.ImportValue(importText);
            // Refreshed even when the parse fails, so the option always matches whatever value the
            // base parameter now holds.
            RefreshCurrentOption();
            return result;
        }
    }
}
