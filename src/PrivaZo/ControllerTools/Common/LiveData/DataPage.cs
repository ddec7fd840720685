/*
 * A titled group of live data points; its list starts empty so points can be added straight away.
 */
using System.Collections.Generic;

namespace PrivaZo.ControllerTools.Common.LiveData
{
    public class DataPage
    {
        public DataPage()
        {
            Parameters = new List<DataPoint>();
        }

        public string Title { get; set; }

        public IList<DataPoint> Parameters { get; set; }
    }
}
