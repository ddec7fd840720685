/*
 * Holds the live data pages available to a live data view.
 */
using System.Collections.Generic;
using PrivaZo.ControllerTools.Common.LiveData;

namespace PrivaZo.ControllerTools.Models
{
    public class ViewLiveDataModel
    {
        public IList<DataPage> Pages { get; set; }
    }
}
