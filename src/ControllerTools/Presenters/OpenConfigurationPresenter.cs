/*
 * On each view load, builds a fresh model whose available configurations come from the injected
 * file locator, then asks the view to bind it.
 */
namespace ControllerTools.Presenters
{
    using ControllerTools.Models;
    using ControllerTools.Services;
    using ControllerTools.Views;
    using NLog;
    using WinFormsMvp;

    /// <summary>
    /// Presenter that handles the "database" information for the user's selection
    /// </summary>
    public class OpenConfigurationPresenter : Presenter<IOpenConfigurationView>
    {
        private static readonly Logger Log = LogManager.GetLogger("OpenConfigurationPresenter");
        private readonly IConfigurationFileLocator _configurationFileLocator;

        /// <summary>
        /// Initializes a new instance of the OpenConfigurationPresenter
        /// </summary>
        public OpenConfigurationPresenter(IOpenConfigurationView view, IConfigurationFileLocator configurationFileLocator)
            : base(view)
        {
            _configurationFileLocator = configurationFileLocator;
            View.Load += View_Load;
        }

        private void View_Load(object sender, System.EventArgs e)
        {
            View.Model = new OpenConfigurationModel();
            // The locator's file list is read at load time, so files found later don't appear
            // until the next load.
            View.Model.AvailableConfigurations = _configurationFileLocator.Files;

            View.BindModel();
        }
    }
}
