/*
 * Contract for the parameter editing page. The view raises events for user actions: changing,
 * selecting and including parameters, retrieve, set, import, export, select all, clear all and
 * validation. Outcomes come back through the Show methods, and the controls can be disabled and
 * re-enabled around operations. It is also a switchable main part view.
 */
using System;
using System.Windows.Forms;
using PrivaZo.ControllerTools.Common.Device;
using PrivaZo.ControllerTools.Common.Parameters;
using PrivaZo.ControllerTools.Communication;
using PrivaZo.ControllerTools.Models;
using WinFormsMvp;

namespace PrivaZo.ControllerTools.Views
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

        void ShowReadSuccess();

        void ShowSetSuccess();

        /// <summary>
        /// ShowParameterResult is overloaded, once for set result fragments and once for read
        /// result fragments.
        /// </summary>
        void ShowParameterResult(ParameterSetResultFragment setResult);

        void ShowParameterResult(ParameterReadResultFragment readResult);

        void ShowSetFailed(ParameterSetOperationResults.ResultCode resultCode);

        void ShowValidationResults(ControllerParameter parameter);

        void ShowValidationFailed();

        void ShowSetAborted(string message);

        void DisableControls();

        void EnableControls();

        void ShowRoutingFailure(ControllerParameter failedParameter);

        /// <summary>
        /// Returns the DialogResult so the caller can branch on the user's choice in the dialog.
        /// </summary>
        DialogResult ShowDialog(Form dialog);
    }
}
