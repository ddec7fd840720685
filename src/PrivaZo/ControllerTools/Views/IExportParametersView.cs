/*
 * Export dialog view. ExportClicked uses CancelEventHandler, so a handler can set Cancel to stop
 * the export. The view also shows a resettable list of parameter warnings.
 */
using System.ComponentModel;
using PrivaZo.ControllerTools.Models;
using WinFormsMvp;

namespace PrivaZo.ControllerTools.Views
{
    public interface IExportParametersView : IView<ExportParametersModel>
    {
        event CancelEventHandler ExportClicked;

        void UpdateDisplay();

        void ResetParameterWarnings();

        void AddParameterWarning(string description);
    }
}
