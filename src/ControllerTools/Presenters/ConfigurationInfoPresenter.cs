/*
 * Fills the configuration-info view when it loads. The constructor subscribes to the view's Load
 * event. On load, the presenter reads the current configuration from the injected service and
 * copies its metadata and the running assembly's version into a new model. It then hands that
 * model to the view and asks the view to redraw.
 */
namespace ControllerTools.Presenters
{
    using System;
    using System.Globalization;
    using System.Reflection;

    using ControllerTools.Common.Configuration;
    using ControllerTools.Models;
    using ControllerTools.Views;

    using NLog;

    using WinFormsMvp;

    public class ConfigurationInfoPresenter : Presenter<IConfigurationInfoView>
    {
        /// <summary>
        /// The log.
        /// </summary>
        private static readonly Logger Log = LogManager.GetLogger("ConfigurationInfoPresenter");

        private IApplicationConfigurationService _configruationService;

        public ConfigurationInfoPresenter(IConfigurationInfoView view, IApplicationConfigurationService configurationService)
            : base(view)
        {
            this._configruationService = configurationService;
            this.View.Load += this.ViewOnLoad;
        }

        private void ViewOnLoad(object sender, EventArgs eventArgs)
        {
            var configuration = this._configruationService.GetConfiguration();
            // When the metadata reports no version, the view gets an empty string. Otherwise the
            // number is formatted with the invariant culture, so it reads the same in every
            // locale.
            string version = configuration.MetaData.HasVersion() ? configuration.MetaData.Version.Value.ToString(CultureInfo.InvariantCulture) : string.Empty;

            var model = new ViewConfigurationInfoModel
                            {
                                Version = version,
                                Date = configuration.MetaData.Generated,
                                Name = configuration.MetaData.Name,
                                Id = configuration.MetaData.Id,
                                ApplicationVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString(3)
                            };

            // The model is assigned before UpdateView so that the view renders the new values.
            this.View.Model = model;
            this.View.UpdateView();
        }
    }
}
