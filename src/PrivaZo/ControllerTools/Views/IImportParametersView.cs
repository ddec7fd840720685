/*
 * Import dialog view. It raises import, cancel and file-name-changed events, and redraws from its
 * model through UpdateDisplay.
 */
using System;
using PrivaZo.ControllerTools.Models;
using WinFormsMvp;

namespace PrivaZo.ControllerTools.Views
{
    public interface IImportParametersView : IView<ImportParametersModel>
    {
        event EventHandler ImportClicked;

        event EventHandler CancelClicked;

        event EventHandler FileNameChanged;

        void UpdateDisplay();
    }
}
