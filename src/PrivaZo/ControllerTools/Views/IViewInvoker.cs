/*
 * Lets a caller run an Action through the view.
 */
using System;

namespace PrivaZo.ControllerTools.Views
{
    public interface IViewInvoker
    {
        void Invoke(Action action);
    }
}
