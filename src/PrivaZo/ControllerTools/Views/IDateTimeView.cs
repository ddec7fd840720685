/*
 * Date and time view. It raises set, retrieve and use-system-time requests. It accepts calls to
 * toggle editing, redraw, and report a successful set, a failed set with an optional result code,
 * or an invalid time.
 */
using System;
using PrivaZo.ControllerTools.Models;
using WinFormsMvp;

namespace PrivaZo.ControllerTools.Views
{
    public interface IDateTimeView : IView<SystemDateTimeModel>
    {
        event EventHandler SetDateTimeClicked;

        event EventHandler RetrieveDateTimeClicked;

        event EventHandler UseSystemTimeClicked;

        void DisableEditing();

        void EnableEditing();

        void UpdateView();

        void ShowSetFailed(byte? resultCode);

        void ShowSetCompleted();

        void ShowInvalidTime();
    }
}
