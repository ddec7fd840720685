/*
 * Fixes the main-part view's model type to LiveDataPagesModel for LiveDataView.
 */
using WinFormsMvp;
using PrivaZo.ControllerTools.Models;

namespace PrivaZo.ControllerTools.Views
{
    public class LiveDataViewSlice : MainPartView<LiveDataPagesModel>
    {

    }
}
