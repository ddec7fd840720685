using WinFormsMvp.Forms;
using PrivaZo.ControllerTools.Models;

namespace PrivaZo.ControllerTools.Views
{
    /// <summary>
    /// Mvp compliant form reference.
    /// Must be first parameter and known in designer.
    /// </summary>
    public class InitializationViewSlice : MvpForm<InitializationModel>
    {
        /// <summary>
        /// Construct an instance.
        /// </summary>
        public InitializationViewSlice() {}
    }
}
