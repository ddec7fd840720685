/*
 * Declares ParameterData, a holder with a single settable Value property typed as object, so it
 * can carry a value of any type.
 */
using NLog;
using WinFormsMvp;
using WinFormsMvp.Binder;
using PrivaZo.ControllerTools.Common.Configuration;
using PrivaZo.ControllerTools.Common.Device;
using PrivaZo.ControllerTools.Common.LiveData;
using PrivaZo.ControllerTools.Common.Parameters;
using PrivaZo.ControllerTools.Communication;
using PrivaZo.ControllerTools.Models;
using PrivaZo.ControllerTools.Views;
using Timer = System.Timers.Timer;

namespace PrivaZo.ControllerTools.Presenters
{
    public class ParameterData
    {
        public object Value { get; set; }
    }

}
