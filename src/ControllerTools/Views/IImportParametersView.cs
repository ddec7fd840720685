/*
 * Import dialog contract: raises import, cancel and file-name-changed events, with UpdateDisplay
 * to redraw from ImportParametersModel.
 */
using System;
using WinFormsMvp;
using ControllerTools.Common.Parameters;
using ControllerTools.Models;

namespace ControllerTools.Views 
{
    public interface IImportParametersView : IView<ImportParametersModel>
    {
        event EventHandler ImportClicked;
        event EventHandler CancelClicked;
        event EventHandler FileNameChanged;

        void UpdateDisplay();
    }
}
