/*
 * Switchable page view with methods that signal activation and deactivation, and matching events
 * that announce them; it inherits Invoke from IViewInvoker.
 */
using System;

namespace PrivaZo.ControllerTools.Views
{
    public interface IMainPartView : IViewInvoker
    {
        void Activated();

        void Deactivated();

        event EventHandler ViewActivated;
        event EventHandler ViewDeactivated;
    }
}
