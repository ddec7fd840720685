using System;
using System.Windows.Forms;
using System.Windows.Threading;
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
    /// 
    /// <remarks>
    /// The IViewInvoker interface uses WPF components, so add a project reference.
    /// </remarks>
    public abstract class MainPartView<TModel> : WinFormsMvp.Forms.MvpUserControl<TModel>, IMainPartView, IViewInvoker where TModel : class
    {
        #region IViewInvoker

        /// <summary>
        /// Dispatcher of the thread that built the view, used by Invoke to post work back to it.
        /// </summary>
        private Dispatcher _dispatcher;

        #region IMainPartView

        public event EventHandler ViewActivated;
        public event EventHandler ViewDeactivated;

        protected MainPartView()
        {
            // Captured in the constructor, so the view must be created on the UI thread for Invoke
            // to reach it.
            _dispatcher = Dispatcher.CurrentDispatcher;
        }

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
        /// Queues the action on the view's thread and returns without waiting for it.
        /// Application.DoEvents then pumps pending messages on the calling thread; reentrant
        /// handlers can run during this call.
        /// </summary>
        public virtual void Invoke(Action action)
        {
            _dispatcher.BeginInvoke(DispatcherPriority.Normal, action);
            Application.DoEvents();
        }

        #endregion IViewInvoker
    }
}
