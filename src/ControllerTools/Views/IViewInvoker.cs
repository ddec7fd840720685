/*
 * Lets callers hand an action to the view to run.
 */
using System;

namespace ControllerTools.Views
{
    public interface IViewInvoker
    {
        void Invoke(Action action);
    }
}
