/*
 * Fixes ExportParametersModel as the model type for ExportParametersView.
 */
using ControllerTools.Models;
using WinFormsMvp.Forms;

namespace ControllerTools.Views
{
    public class ExportParametersViewSlice : MvpForm<ExportParametersModel>
    {
    }
}
