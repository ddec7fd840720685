using System.Collections.Generic;
using PrivaZo.ControllerTools.Common.LiveData;

namespace PrivaZo.ControllerTools.Models
{
    /// <summary>
    /// Polling state for the live data view; it polls only the page currently shown.
    /// </summary>
    public class LiveDataPagesModel
    {
        /// <summary>
        /// 500 ms between the end of one page read and the start of the next.
        /// </summary>
        public const int DefaultUpdateInterval = 500;

        public LiveDataPagesModel()
        {
            UpdateInterval = DefaultUpdateInterval;
        }

        /// <summary>
        /// Number of milliseconds to wait between the end of a value request
        /// for the current parameter page and then beginning the next request.
        /// </summary>
        public int UpdateInterval { get; set; }

        /// <summary>
        /// Current parameter page being displayed, and the one whose values are polled.
        /// </summary>
        public DataPage CurrentPage { get; set; }

        /// <summary>
        /// Results of the read live data commands used to update the page that is being displayed.
        /// </summary>
        public IDictionary<uint, LiveDataPointResult> CurrentPageResults { get; set; }

        /// <summary>
        /// list of the available parameter pages to display live data values from.
        /// </summary>
        public IList<DataPage> AvailablePages { get; set; }
    }
}
