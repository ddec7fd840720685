/*
 * Runs the export-parameters dialog. On load it takes the parameter list that other code has put
 * in the shared application state under "ExportParameters". It also restores the last export name
 * and file path from settings storage. On export it saves those two values back and builds a
 * ParametersFileGenerator stamped with the current configuration id. It then adds each parameter,
 * shows every warning in the view, and writes the file. The generator calls must run in the order
 * Initialize, then Add for each parameter, then GenerateFile.
 */
namespace PrivaZo.ControllerTools.Presenters
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Common.Configuration;
    using Common.Parameters;
    using Models;
    using Parameters;
    using Services;
    using Views;
    using WinFormsMvp;
    using WinFormsMvp.Binder;

    public class ExportParametersPresenter : Presenter<IExportParametersView>
    {
        private IApplicationConfigurationService _configService;
        private ISettingsStorage _settingsStorage;

        public ExportParametersPresenter(IExportParametersView view, IApplicationConfigurationService configService, ISettingsStorage settingsStorage)
            : base(view)
        {
            View.Load += ViewOnLoad;
            View.ExportClicked += ViewOnExport;

            this._configService = configService;
            this._settingsStorage = settingsStorage;
        }

        private void ViewOnLoad(object sender, EventArgs eventArgs)
        {
            View.Model = new ExportParametersModel();

            // The dialog gets its parameters only from application state. If the key is missing,
            // the dialog opens with an empty list.
            if (PresenterBinder.ApplicationState.HasItem("ExportParameters"))
            {
                var paramList = PresenterBinder.ApplicationState.GetItem<IList<ControllerParameter>>("ExportParameters");

                View.Model.Parameters = paramList;
                View.AddParameterWarning(string.Format("{0} parameters selected for export", View.Model.Parameters.Count));

                // The saved name and file path are restored only when there are parameters to
                // export.
                View.Model.Name = _settingsStorage.GetConfigurationExportName();
                View.Model.FileName = _settingsStorage.GetConfigurationExportFile();

                View.UpdateDisplay();
            }
            else
            {
                // An empty list makes the export loop run zero times. Pressing Export then still
                // writes a file with no parameters.
                View.Model.Parameters = new List<ControllerParameter>();
                View.AddParameterWarning("No parameters selected for export");
            }
        }

        private void ViewOnExport(object sender, System.ComponentModel.CancelEventArgs eventArgs)
        {
            // Name and file path are saved before the file is generated, so they are kept even
            // when generation fails. The import presenter reads the same file setting to preload
            // the last export.
            _settingsStorage.SetConfigurationExportName(View.Model.Name);
            _settingsStorage.SetConfigurationExportFile(View.Model.FileName);
            
            var parmFile = new ParametersFileGenerator();

            // The configuration id is cast to Guid, so the loaded configuration must have an id
            // here.
            parmFile.Initialize((Guid) _configService.GetConfiguration().MetaData.Id, View.Model.Name, View.Model.FileName);

            // Clears the "N parameters selected" message from load, so the view lists only this
            // run's output.
            View.ResetParameterWarnings();

            // add each parameter to the file
            var warnings = false;
            foreach (var param in View.Model.Parameters)
            {
                var itemWarnings = parmFile.Add(param);
                // A null warning list and an empty one both count as a clean parameter.
                if (itemWarnings != null && itemWarnings.Any())
                {
                    warnings = true;
                    itemWarnings.ForEach(warning => View.AddParameterWarning(warning.Description));
                }
            }

            if (! warnings)
            {
                View.AddParameterWarning("No warnings during generation");
            }
            
            if(parmFile.GenerateFile())
            {
                View.AddParameterWarning("Export completed, close the dialog when desired");
            }
            else
            {
                View.AddParameterWarning("Export did not complete successfully.");
            }
        }
    }
}
