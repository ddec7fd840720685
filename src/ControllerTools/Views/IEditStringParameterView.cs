/*
 * View bound to EditStringParameterModel that can report an invalid parameter.
 */
using ControllerTools.Models;
using WinFormsMvp;

namespace ControllerTools.Views
{
    public interface IEditStringParameterView : IView<EditStringParameterModel>
    {
        void ShowInvalidParameter();
    }
}
