using System;
using System.ComponentModel;
using WinFormsMvp;
using ControllerTools.Common.Parameters;
using ControllerTools.Models;

namespace ControllerTools.Views 
{
    public interface IExportParametersView : IView<ExportParametersModel>
    {
        /// <summary>
        /// Uses CancelEventHandler so a handler can set Cancel to stop the export, for example
        /// after validation warnings.
        /// </summary>
        event CancelEventHandler ExportClicked;
        
        /// <summary>
        /// Synchronizes properties displayd in the UI to the backing model.
        /// </summary>
        void UpdateDisplay();

        /// <summary>
        /// Blanks the collection of parameter validation warning messages.
        /// </summary>
        void ResetParameterWarnings();

        /// <summary>
        /// Appends a new parameter validation warning message to the collection of
        /// the "active" messages.
        /// </summary>
        /// <param name="description">The new parameter validation warning message to be
        /// appended to the "active" collection of warning messages.</param>
        void AddParameterWarning(String description);
    }
}
