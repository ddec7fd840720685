/*
 * Runs the import-parameters dialog. PerformImport opens a parameter file with
 * ParametersFileReader and keeps the parsed contents in a field. It also shows the file's header
 * (signature, name, created time) and the reader's messages. It runs on load for the file last
 * exported and again whenever the file name changes. On Import, the file signature is compared
 * with the loaded configuration id. Each item is then applied to the parameter store, validated,
 * and rolled back to its previous bytes if validation fails. Every outcome is collected into the
 * view's message list.
 */
namespace PrivaZo.ControllerTools.Presenters
{
    using System;
    using System.Collections.Generic;
    using Common.Configuration;
    using Common.Parameters;
    using NLog;
    using Models;
    using Parameters;
    using Services;
    using Views;
    using WinFormsMvp;

    public class ImportParametersPresenter : Presenter<IImportParametersView>
    {
        private static readonly Logger Log = LogManager.GetLogger("ImportParametersPresenter");

        private IApplicationConfigurationService _configurationService;
        private ISettingsStorage _settingsStorage;
        private IParameterStoreService _parameterStore;

        /// <summary>
        /// Contents of the last parsed file, or null when no file is usable. Set by PerformImport
        /// and read by the Import handler.
        /// </summary>
        private ParameterFile _fileContents;

        public ImportParametersPresenter(IImportParametersView view, IApplicationConfigurationService configurationService, IParameterStoreService parameterStoreService, ISettingsStorage settingsStorage)
            : base(view)
        {
            _configurationService = configurationService;
            _parameterStore = parameterStoreService;
            _settingsStorage = settingsStorage;

            View.Load += ViewOnLoad;
            View.ImportClicked += ViewOnImportClicked;
            view.FileNameChanged += ViewOnFileNameChanged;
        }
        
        private void ViewOnImportClicked(object sender, EventArgs eventArgs)
        {
            var result = new List<string>();

            if (_fileContents != null)
            {
                Log.Debug("Starting parameter import");

                // check signatures for warning
                var systemSig = _configurationService.GetConfiguration().MetaData.Id;
                var fileSig = _fileContents.Header.Signature;
                // A signature mismatch only adds a warning. The import continues either way.
                if (systemSig != fileSig)
                {
                    result.Add("WARNING - the imported file does not appear to be from the currently loaded system configuration");
                }
                else
                {
                    result.Add("Imported signature confirmed (matches configuration).");
                }

                foreach (var item in _fileContents.Items)
                {
                    // Items without a parameter id are skipped. They appear in the log but not in
                    // the user's messages.
                    if (!item.Parameter.HasValue)
                    {
                        Log.Error("Parameter id missing");
                        continue;
                    }

                    // Ids the store does not know are skipped with no message at all.
                    var param = _parameterStore.Get((uint)item.Parameter);

                    if (param != null)
                    {
                        // Need to store off existing data for the case where validation fails and is reverted
                        var data = param.GetBytes();
                        param.ValueError = false;

                        if (param.ImportValue(item.Value))
                        {
                            // Validation runs after the value has been written, because Validate
                            // inspects the parameter itself. A non-null error means the new value
                            // was rejected.
                            var error = param.Descriptor.Validate(param);

                            if (error != null)
                            {
                                // Puts back the bytes saved before ImportValue. The next message
                                // then shows that restored value through GetValueString.
                                param.RestoreBytes(data);
                                result.Add(string.Format("Parameter {0} failed validation - {1}", item.Parameter, error));
                                result.Add(string.Format("Parameter {0} reverted to previous value {1}", item.Parameter, param.GetValueString()));
                                continue;
                            }

                            result.Add(string.Format("Imported {0} for parameter {1}", item.Value, item.Parameter));
                        }
                        else
                        {
                            result.Add(string.Format("Failed to import parameter {0}", item.Parameter));
                        }
                    }
                }

                Log.Debug("Parameter import completed");
            }
            else
            {
                result.Add("Import file not available");
            }

            // Replaces the reader messages shown after parsing with this import's results.
            View.Model.Messages = result;
            View.UpdateDisplay();
        }

        private void ViewOnLoad(object sender, EventArgs eventArgs)
        {
            View.Model = new ImportParametersModel();
            // .Value requires the loaded configuration to have an id. Without one this throws and
            // the dialog model is left partly set up.
            View.Model.CurrentConfiguration = _configurationService.GetConfiguration().MetaData.Id.Value;
            RestoreLastImport();
        }

        private void RestoreLastImport()
        {
            // The export file setting is used, so the dialog preloads whatever file was last
            // exported. If the path is blank, nothing is parsed.
            var path = _settingsStorage.GetConfigurationExportFile();
            if (!string.IsNullOrWhiteSpace(path))
            {
                View.Model.FileName = path;
                if (!PerformImport())
                {
                    Log.Debug("Perform import failed");
                }
            }
        }

        private void ViewOnFileNameChanged(object sender, EventArgs eventArgs)
        {
            // Every file name change parses the file again. The success flag is ignored here.
            PerformImport();
        }

        private bool PerformImport()
        {
            var parmFile = new ParametersFileReader();

            // When the open fails, the previously parsed contents are cleared, so Import reports
            // that no file is available.
            if (parmFile.Open(View.Model.FileName) == false)
            {
                Log.Error("ParametersFileReader failed to read in the file");
                _fileContents = null;
                return false;
            }

            var ret = false;

            // Read can return null. Then the field is null, Import reports no file, and the
            // display is still refreshed with the older header values.
            _fileContents = parmFile.Read();
            if (_fileContents != null)
            {
                var header = _fileContents.Header;
                View.Model.ImportConfiguration = header.Signature;
                View.Model.ImportName = header.Name;
                View.Model.ImportTimestamp = header.Created;
                View.Model.Messages = _fileContents.Messages;
                ret = true;
            }

            View.UpdateDisplay();

            return ret;
        }
    }
}
