/*
 * Presenter for the initialization view. The constructor keeps the configuration service and
 * subscribes to the view's Load and AdvanceConfiguration events. On load it gives the view a model
 * reporting step 1 of 5, "Reading Configuration", asks the view to refresh its status and then
 * closes it straight away.
 */
#region

using System;
using PrivaZo.ControllerTools.Common.Configuration;
using PrivaZo.ControllerTools.Models;
using PrivaZo.ControllerTools.Services;
using PrivaZo.ControllerTools.Views;
using WinFormsMvp;

#endregion

namespace PrivaZo.ControllerTools.Presenters
{
    public class InitializationPresenter : Presenter<IInitializationView>
    {
        private IApplicationConfigurationService _configService;

        public InitializationPresenter(IInitializationView view, IApplicationConfigurationService configService, ISettingsStorage configServi) : base(view)
        {
            // Save references
            _configService = configService;

            // Hook up event handlers
            View.Load += View_Load;
            View.AdvanceConfiguration += View_AdvanceConfigurationRequested;
        }

        private void View_AdvanceConfigurationRequested(object sender, EventArgs e)
        {
        }

        private void View_Load(object sender, EventArgs e)
        {
            View.Model = new InitializationModel
            {
                CurrentStatus = "Reading Configuration",
                NumberOfSteps = 5,
                CurrentStep = 1
            };
            View.UpdateStatus();
            View.Close();
        }
    }
}
