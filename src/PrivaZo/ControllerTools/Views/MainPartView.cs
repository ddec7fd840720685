using System;
using System.Windows.Forms;
using PrivaZo.ControllerTools.Models;

namespace PrivaZo.ControllerTools.Views
{
    /// <summary>
    /// Common properties for main parts of the interface - e.g., the part of the
    /// view below the tool strip.
    /// 
    /// This implements the basic interface between the presenter and a main part
    /// view including activation and de-activation, as well as initialization
    /// of the model and invoking.
    /// </summary>
    public abstract class MainPartView<TModel> : WinFormsMvp.Forms.MvpUserControl<TModel>, IMainPartView, IViewInvoker where TModel : class
    {
        #region IViewInvoker

        #region IMainPartView

        public event EventHandler ViewActivated;
        public event EventHandler ViewDeactivated;

        public virtual void Activated()
        {
            ViewActivated?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Deactivated()
        {
            ViewDeactivated?.Invoke(this, EventArgs.Empty);
        }

        #endregion // IMainPartView

        /// <summary>
        /// Queues the action on the control's own UI thread and returns without waiting for it.
        /// Application.DoEvents then pumps pending messages on the calling thread; reentrant
        /// handlers can run during this call.
        /// </summary>
        public virtual void Invoke(Action action)
        {
            BeginInvoke(action);
            Application.DoEvents();
        }

        #endregion IViewInvoker
    }
}
