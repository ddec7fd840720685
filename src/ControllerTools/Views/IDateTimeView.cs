/*
 * Contract for the date and time view. It raises set, retrieve and use-system-time requests and
 * offers editing toggles and outcome messages.
 */
using System;
using ControllerTools.Models;
using WinFormsMvp;

namespace ControllerTools.Views
{
    public interface IDateTimeView : IView<SystemDateTimeModel>
    {
        event EventHandler SetDateTimeClicked;
        event EventHandler RetrieveDateTimeClicked;
        event EventHandler UseSystemTimeClicked;

        void DisableEditing();
        void EnableEditing();
        void UpdateView();

        /// <summary>
        /// The result code is nullable, so a failure can be shown without one.
        /// </summary>
        void ShowSetFailed(Byte? resultCode);
        void ShowSetCompleted();
        void ShowInvalidTime();
    }
}
