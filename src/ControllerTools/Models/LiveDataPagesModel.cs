using System;
using System.Collections.Generic;
using ControllerTools.Common.LiveData;
using ControllerTools.Common.Parameters;

namespace ControllerTools.Models
{

    /// <summary>
    /// Encapsulates the result of retrieving the value for a given parameter.
    /// </summary>
    public abstract class LiveDataPointResult
    {
        /// <summary>
        /// Provides a sting that represents the result of the parameter
        /// read that is suitable for display.
        /// </summary>
        public abstract String FormatForDisplay();

        /// <summary>
        /// The parameter id that this read result is for.
        /// </summary>
        public UInt32 ParameterId { get; set; }
    }

    /// <summary>
    /// Specialized read result that represents an invalid parameter id provided
    /// by a Data Page.
    /// </summary>
    public class LiveDataInvalidParameterResult : LiveDataPointResult
    {
        /// <summary>
        /// Provides a sting that represents the result of the parameter
        /// read that is suitable for display.
        /// </summary>
        public override String FormatForDisplay()
        {
            // Shows the raw id, for example "Unrecognized parameter 42", since no parameter
            // definition exists to name it.
            return String.Format("Unrecognized parameter {0}", ParameterId);
        }
    }

    /// <summary>
    /// Encapsulates a failed attempt to retrieve the value for a given parameter.
    /// </summary>
    public class LiveDataReadParameterFailed : LiveDataPointResult
    {
        /// <summary>
        /// Gets or sets the result code for the failed parameter read.
        /// </summary>
        public Byte ResultCode { get; set; }

        /// <summary>
        /// Provides a sting that represents the result of the parameter
        /// read that is suitable for display.
        /// </summary>
        public override String FormatForDisplay()
        {
            // Shows the device result code as a decimal number, for example "Read Failed 3".
            return String.Format("Read Failed {0}", ResultCode);
        }
    }

    /// <summary>
    /// Encapsulates a successful attempt to retrieve the value for a given parameter.
    /// </summary>
    public class LiveDataSuccessfulRead : LiveDataPointResult
    {
        /// <summary>
        /// Gets or sets the parameter that was read from the device.
        /// </summary>
        public ControllerParameter Parameter { get; set; }

        /// <summary>
        /// Provides a sting that represents the result of the parameter
        /// read that is suitable for display.
        /// </summary>
        public override String FormatForDisplay()
        {
            // Parameter must be set before this is called, or it throws a NullReferenceException.
            return Parameter.GetValueString();
        }
    }

    /// <summary>
    /// Provides all of the information needed to view live data pages on the
    /// controller.
    /// </summary>
    public class LiveDataPagesModel
    {
        /// <summary>
        /// The number of milliseconds to wait between refreshing the UI.
        /// </summary>
        public const Int32 DefaultUpdateInterval = 500;

        /// <summary>
        /// Initializes a new instance of the LiveDataPagesModel class.
        /// </summary>
        public LiveDataPagesModel()
        {
            // Starts at 500 ms so a new model refreshes twice a second until it is changed.
            UpdateInterval = DefaultUpdateInterval;
        }

        /// <summary>
        /// How quickly to refresh the display.
        /// </summary>
        public Int32 UpdateInterval { get; set; }

        /// <summary>
        /// The currently selected data page.
        /// </summary>
        public DataPage CurrentPage { get; set; }

        /// <summary>
        /// The current result for each point on the data page.
        /// </summary>
        public IDictionary<UInt32, LiveDataPointResult> CurrentPageResults { get; set; }

        /// <summary>
        /// The available data pages in the current configuration.
        /// </summary>
        public IList<DataPage> AvailablePages { get; set; }
    }
}
