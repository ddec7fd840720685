/*
 * Editor view for one string parameter that can report the parameter as invalid.
 */
using PrivaZo.ControllerTools.Models;
using WinFormsMvp;

namespace PrivaZo.ControllerTools.Views
{
    public interface IEditStringParameterView : IView<EditStringParameterModel>
    {
        void ShowInvalidParameter();
    }
}
