/*
 * When its view loads, builds a new model, fills its available configurations from the locator's
 * Files and asks the view to bind it.
 */
namespace PrivaZo.ControllerTools.Presenters
{
  using System;

  using PrivaZo.ControllerTools.Models;
  using PrivaZo.ControllerTools.Services;
  using PrivaZo.ControllerTools.Views;

  using NLog;

  using WinFormsMvp;

  public class OpenConfigurationPresenter : Presenter<IOpenConfigurationView> {
    private static readonly Logger LOG = LogManager.GetLogger("OpenConfigurationPresenter");
    private readonly        IConfigurationFileLocator _configurationFileLocator;

    public OpenConfigurationPresenter(IOpenConfigurationView view, IConfigurationFileLocator configurationFileLocator) : base(view) {
      _configurationFileLocator = configurationFileLocator;
      View.Load += View_Load;
    }

    private void View_Load(object sender, EventArgs e) {
      // A fresh model replaces any earlier one on every Load, so the list is read again from the
      // locator each time.
      View.Model = new OpenConfigurationModel();
      View.Model.AvailableConfigurations = _configurationFileLocator.Files;
      View.BindModel();
    }
  }
}
