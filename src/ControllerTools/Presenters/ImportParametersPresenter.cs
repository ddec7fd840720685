/*
 * Parses a parameter file when the view loads, using the export file name kept in settings, and
 * again whenever the view reports a new file name, caching the parsed contents and showing their
 * header. When Import is clicked, the cached file's signature is compared with the loaded
 * configuration id. Each item is then applied to the matching parameter in the store, and values
 * that fail validation are reverted. One message per outcome goes to the view's model. Import
 * relies on an earlier successful PerformImport, because it only works from the cached contents.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ControllerTools.Common.Configuration;
using ControllerTools.Common.Parameters;
using ControllerTools.Models;
using ControllerTools.Parameters;
using ControllerTools.Services;
using ControllerTools.Views;
using NLog;
using WinFormsMvp;


namespace ControllerTools.Presenters
{
    public class ImportParametersPresenter : Presenter<IImportParametersView>
    {
        static readonly NLog.Logger Log = NLog.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType.Name);

        private IApplicationConfigurationService _configurationService;
        private readonly ISettingsStorage _settingsStorage;
        private readonly IParameterStoreService _parameterStore;
        /// <summary>
        /// Set by PerformImport. It is null after a failed open or an empty read, which makes an
        /// Import click report that no file is available.
        /// </summary>
        private ParameterFile _fileContents;

        public ImportParametersPresenter(IImportParametersView view, IApplicationConfigurationService configurationService, IParameterStoreService parameterStoreService, ISettingsStorage settingsStorage) : base(view)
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
            List<string> messages = new List<string>();

            if (_fileContents != null)
            {
                Log.Debug("Starting parameter import");
                Guid? current = _configurationService.GetConfiguration().MetaData.Id;
                Guid? imported = _fileContents.Header.Signature;

                // Nullable comparison: if both ids are null they compare equal, so the signature
                // is reported as confirmed.
                if (current != imported)
                {
                    messages.Add("WARNING - the imported file does not appear to be from the currently loaded system configuration");
                }
                else
                {
                    messages.Add("Imported signature confirmed (matches configuration).");
                }

                foreach (var parameter in _fileContents.Items)
                {
                    // Items without a parameter id are logged and skipped, and add no message for
                    // the user.
                    if (parameter.Parameter == null)
                    {
                        Log.Error("Parameter id missing");
                        continue;
                    }

                    ControllerParameter pm = _parameterStore.Get((uint)parameter.Parameter);

                    // Ids that the store does not know are skipped silently, with no message.
                    if (pm != null)
                    {
                        // The current bytes are saved first so that a value which imports but then
                        // fails validation can be put back exactly. ValueError is cleared so that
                        // a flag from an earlier attempt does not stay on the parameter.
                        byte[] originalValue = pm.GetBytes();
                        pm.ValueError = false;
                        if (pm.ImportValue(parameter.Value))
                        {
                            // A null result means the new value passed; any other result is the
                            // failure text quoted in the message.
                            string result = pm.Descriptor.Validate(pm);
                            if (result != null)
                            {
                                pm.RestoreBytes(originalValue);
                                messages.Add(
                                    string.Format("Parameter {0} failed validation - {1}", parameter.Parameter, result));
                                messages.Add(string.Format("Parameter {0} reverted to previous value {1}",
                                                           parameter.Parameter, pm.GetValueString()));
                            }
                            else
                            {
                                messages.Add(string.Format("Imported {0} for parameter {1}", parameter.Value,
                                                           parameter.Parameter));
                            }
                        }
                        else
                        {
                            messages.Add(string.Format("Failed to import parameter {0}", parameter.Parameter));
                        }
                    }
                }

                Log.Debug("Parameter import completed");
            }
            else
            {
                messages.Add("Import file not available");
            }

            View.Model.Messages = messages;
            View.UpdateDisplay();
        }

        private void ViewOnLoad(object sender, EventArgs eventArgs)
        {
            // The model must exist before RestoreLastImport runs, because PerformImport reads
            // FileName from it and writes the header fields into it.
            View.Model = new ImportParametersModel()
                         {
                             CurrentConfiguration = _configurationService.GetConfiguration().MetaData.Id.GetValueOrDefault()
                         };

            // try and restore the last file import
            RestoreLastImport();
        }

        private void RestoreLastImport()
        {
            string filename = _settingsStorage.GetConfigurationExportFile();

            // A blank or whitespace name means nothing is restored, and the model keeps no file
            // name.
            if (!string.IsNullOrWhiteSpace(filename))
            {
                View.Model.FileName = filename;
                // A failure here is only logged; the user sees the display as it was left by
                // PerformImport.
                if (!PerformImport())
                {
                    Log.Debug("Perform import failed");
                }
            }
        }

        private void ViewOnFileNameChanged(object sender, EventArgs eventArgs)
        {
            PerformImport();
        }

        /// <summary>
        /// Periforms the import.
        /// </summary>
        /// <returns>true on success</returns>
        private bool PerformImport()
        {
            // A new reader is created on every call, so each file name change parses the file from
            // scratch.
            var reader = new ParametersFileReader();

            if (!reader.Open(View.Model.FileName))
            {
                Log.Error("ParametersFileReader failed to read in the file");
                // Clearing the cache stops a later Import click from applying a file that was read
                // earlier. The view is not refreshed on this path.
                _fileContents = null;
                return false;                
            }

            bool success = false;

            // check that file is something we know about...
            _fileContents = reader.Read();
            if (_fileContents != null)
            {
                ParameterFileHeaderData header = _fileContents.Header;
                View.Model.ImportConfiguration = header.Signature;
                View.Model.ImportName = header.Name;
                View.Model.ImportTimestamp = header.Created;
                // The reader's own messages replace whatever the model held, such as the results
                // of an earlier import.
                View.Model.Messages = _fileContents.Messages;
                success = true;
            }

            // Runs on both a successful read and a null read. On a null read the model keeps the
            // previous header values.
            View.UpdateDisplay();

            return success;
        }
    }
}
