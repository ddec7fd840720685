/*
 * Fills the configuration info view when it loads. It reads the current configuration from the
 * configuration service and copies its metadata into a ViewConfigurationInfoModel, together with
 * the version of the running assembly. It then hands that model to the view and asks the view to
 * redraw.
 */
using System;
using System.Globalization;
using System.Reflection;
using PrivaZo.ControllerTools.Common.Configuration;
using PrivaZo.ControllerTools.Models;
using PrivaZo.ControllerTools.Views;
using NLog;
using WinFormsMvp;
using WinFormsMvp.Binder;

namespace PrivaZo.ControllerTools.Presenters
{
	public class ConfigurationInfoPresenter : Presenter<IConfigurationInfoView>
	{
		// The logger for this class.
		private static readonly Logger Log = LogManager.GetLogger("ConfigurationInfoPresenter");

		private IApplicationConfigurationService _configruationService;

		public ConfigurationInfoPresenter(IConfigurationInfoView view, IApplicationConfigurationService configurationService)
			: base(view)
		{
			this._configruationService = configurationService;
			View.Load += this.ViewOnLoad;
		}

		private void ViewOnLoad(object sender, EventArgs eventArgs)
		{
			var configuration = _configruationService.GetConfiguration();

			// A configuration without a version shows an empty string. Otherwise the number is
			// formatted with the invariant culture, so it reads the same under every locale.
			var versionString = configuration.MetaData.HasVersion() ? configuration.MetaData.Version.Value.ToString(CultureInfo.InvariantCulture) : String.Empty;
			
			var viewModel = new ViewConfigurationInfoModel()
			{
				Version = versionString,
				Date = configuration.MetaData.Generated,
				Name = configuration.MetaData.Name,
				Id = configuration.MetaData.Id,
				ApplicationVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString(3)
			};

			// The model is assigned before UpdateView is called, so the redraw sees the new
			// values.
			View.Model = viewModel;
			View.UpdateView();
		}
	}
}
