/*
 * Model holding the live data pages available for viewing.
 */
using ControllerTools.Common.LiveData;
using System.Collections.Generic;

namespace ControllerTools.Models
{
    public class ViewLiveDataModel
    {
        public IList<DataPage> Pages { get; set; }
    }
}
