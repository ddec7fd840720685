/*
 * Drives the parameter-export dialog. On load it builds a new model. If the "ExportParameters"
 * application-state key holds a parameter list, it shows how many parameters were selected and
 * prefills the export name and file from stored settings; otherwise it starts with an empty list.
 * On Export it saves the name and file back to settings and feeds each parameter into a
 * ParametersFileGenerator seeded with the configuration's id. It lists every warning in the view,
 * then writes the file and reports whether that succeeded.
 */
namespace ControllerTools.Presenters
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    using ControllerTools.Common.Configuration;
    using ControllerTools.Common.Device;
    using ControllerTools.Common.Parameters;
    using ControllerTools.Models;
    using ControllerTools.Parameters;
    using ControllerTools.Services;
    using ControllerTools.Views;

    using WinFormsMvp;
    using WinFormsMvp.Binder;

    public class ExportParametersPresenter : Presenter<IExportParametersView>
    {
        private IApplicationConfigurationService _configService;

        private ISettingsStorage _settingsStorage;

        public ExportParametersPresenter(
            IExportParametersView view,
            IApplicationConfigurationService configService, 
            ISettingsStorage settingsStorage)
            : base(view)
        {
            this.View.Load += this.ViewOnLoad;
            this.View.ExportClicked += this.ViewOnExport;
            this._configService = configService;
            this._settingsStorage = settingsStorage;
        }

        private void ViewOnLoad(object sender, EventArgs eventArgs)
        {
            // A new model on every load keeps values from an earlier model from carrying over.
            this.View.Model = new ExportParametersModel();

            if (PresenterBinder.ApplicationState.HasItem("ExportParameters"))
            {
                var parameters =
                    PresenterBinder.ApplicationState.GetItem<IList<ControllerParameter>>("ExportParameters");
                this.View.Model.Parameters = parameters;

                this.View.AddParameterWarning($"{this.View.Model.Parameters.Count} parameters selected for export");

                this.View.Model.Name = this._settingsStorage.GetConfigurationExportName();
                this.View.Model.FileName = this._settingsStorage.GetConfigurationExportFile();
                // UpdateDisplay runs only in this branch, so with no selection the view shows just
                // the warning line.
                this.View.UpdateDisplay();
            }
            else
            {
                this.View.Model.Parameters = new List<ControllerParameter>();
                this.View.AddParameterWarning("No parameters selected for export");
            }
        }

        /// <summary>
        /// The view on export.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="eventArgs">
        /// The event args.
        /// </param>
        private void ViewOnExport(object sender, CancelEventArgs eventArgs)
        {
            // The name and file are stored before generation, so the next load prefills them even
            // if this export fails.
            this._settingsStorage.SetConfigurationExportName(this.View.Model.Name);
            this._settingsStorage.SetConfigurationExportFile(this.View.Model.FileName);

            var generator = new ParametersFileGenerator();

            generator.Initialize(
                this._configService.GetConfiguration().MetaData.Id.Value,
                this.View.Model.Name,
                this.View.Model.FileName);

            // Clears earlier messages, such as the selected-count line written on load or results
            // from a previous export.
            this.View.ResetParameterWarnings();

            // Stays false when no parameter yields warnings, including an empty list; in that case
            // a single "no warnings" line is shown instead.
            bool hasWarnings = false;

            foreach (ControllerParameter param in this.View.Model.Parameters)
            {
                List<ParameterFileWarning> warnings = generator.Add(param);
                if (warnings != null && warnings.Count > 0)
                {
                    hasWarnings = true;
                    warnings.ForEach(warning => this.View.AddParameterWarning(warning.Description));
                }
            }

            if (!hasWarnings)
            {
                this.View.AddParameterWarning("No warnings during generation");
            }

            // The file is generated after every parameter has been added, even when some of them
            // produced warnings.
            if (generator.GenerateFile())
            {
                this.View.AddParameterWarning("Export completed, close the dialog when desired");
            }
            else
            {
                this.View.AddParameterWarning("Export did not complete successfully.");
            }
        }
    }
}
