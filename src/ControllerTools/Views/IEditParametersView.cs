/*
 * Contract for the parameter editing view, bound to EditParametersModel. It raises events for
 * changing, selecting, including and validating parameters. It also raises export, import,
 * retrieve, select-all, clear-all and set commands. Its methods show read and set outcomes,
 * validation results, routing failures and dialogs, and disable or enable controls.
 */
using System;
using ControllerTools.Communication;
using ControllerTools.Common.Device;
using ControllerTools.Common.Parameters;
using ControllerTools.Models;
using System.Windows.Forms;
using WinFormsMvp;

namespace ControllerTools.Views
{
    public interface IEditParametersView : IView<EditParametersModel>, IMainPartView
    {
        event ParameterChangingEventHandler ParameterChanging;
        event ParameterChangedEventHandler ParameterSelected;
        event ParameterIncludeChangedEventHandler ParameterIncludeChanged;
        event EventHandler ExportClicked;
        event EventHandler ImportClicked;
        event EventHandler RetrieveClicked;
        event EventHandler SelectAllClicked;
        event EventHandler ClearAllClicked;
        event EventHandler SetClicked;
        event ValidateParameterRequestedEventHandler ValidateParameterRequested;

        void ShowActiveParameters();
        void ShowNoConnectionAvailable();
        void ShowNoParametersSelected();
        void ShowReadParsingFailed();
        void ShowReadTimeout();
        void ShowReadSendFailed();
        void ShowTooManyParametersError();
        void ShowReadSuccess();
        void ShowSetSuccess();
        /// <summary>
        /// ShowParameterResult is overloaded; the argument type, a set fragment or a read fragment,
        /// picks which kind of result is shown.
        /// </summary>
        void ShowParameterResult(ParameterSetResultFragment setResult);
        void ShowParameterResult(ParameterReadResultFragment readResult);
        void ShowSetFailed(ParameterSetOperationResults.ResultCode resultCode);
        void ShowValidationResults(ControllerParameter parameter);
        void ShowValidationFailed();
        void ShowSetAborted(String message);
        void DisableControls();
        void EnableControls();
        void ShowRoutingFailure(ControllerParameter failedParameter);
        /// <summary>
        /// Returns the dialog's DialogResult to the caller.
        /// </summary>
        DialogResult ShowDialog(Form dialog);
    }
}
