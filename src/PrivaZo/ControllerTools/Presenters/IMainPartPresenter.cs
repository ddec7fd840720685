/*
 * Presenter for a main window page that can be activated and deactivated.
 */
namespace PrivaZo.ControllerTools.Presenters
{
    public interface IMainPartPresenter
    {
        void Activate();
        void Deactivate();
    }
}
