/*
 * Boots the desktop tool. Main fills a Unity container with mostly singleton services and picks a
 * configuration file: the remembered one, the only one found in the search directories, or one
 * chosen in a dialog. It then loads that file, publishes its parameters and runs a message loop
 * around the main view. Once that view is shown, StartConnectionManager builds the transport
 * connection managers from the loaded connection settings and starts each with its own background
 * enumerator worker. Main must fill the shared static container before any other member runs,
 * because every helper resolves from it. A load failure or a cancelled dialog ends Main before any
 * window or transport starts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ControllerTools.Common.Configuration;
using ControllerTools.Common.Device;
using ControllerTools.Common.Parameters;
using ControllerTools.Communication;
using ControllerTools.Presenters;
using ControllerTools.Services;
using ControllerTools.Views;
using Microsoft.Practices.Unity;
using System.Diagnostics.CodeAnalysis;
using NLog;

using WinFormsMvp;
using WinFormsMvp.Binder;
using WinFormsMvp.Messaging;
using WinFormsMvp.Unity;

namespace ControllerTools
{
    /// <summary>
    /// Application context whose lifetime is tied to the main view; the message loop started in
    /// Main runs until that view closes.
    /// </summary>
    internal class ControllerToolsApplicationContext : ApplicationContext
    {
        /// <summary>
        /// Shows the main view before starting the transports, so connection managers are created
        /// only after the window exists.
        /// </summary>
        public ControllerToolsApplicationContext()
        {
            var form = new MainView();

            // When the main window is closed, stop the entire application
            form.Closed += (sender, args) => ExitThread();
            
            // Display the main view
            form.Show();
            MainForm = form;

            // Relies on Main having already loaded the configuration, since the connection
            // managers are built from its connection settings.
            Program.StartConnectionManager();
        }
    }

    public static class Program
    {
        private static readonly Logger Log = LogManager.GetLogger("Program");

        /// <summary>
        /// Single container shared by all static members; it is assigned at the start of Main and
        /// read everywhere else, so nothing here may run earlier.
        /// </summary>
        public static IUnityContainer UnityContainer;
        /// <summary>
        /// Three slots filled by CreateConnectionManagers; a slot is null when its transport is
        /// disabled.
        /// </summary>
        public static IDeviceConnectionManager[] ConnectionManagers;

        /// <summary>
        /// Each enabled transport is started the same way: build init parameters with the device
        /// repository and a background worker, register that worker under a transport-specific
        /// name, start the manager, broadcast ConnectionManagerStarted with it, then start the
        /// worker. The registered name lets other code resolve the same worker instance later, and
        /// the three names differ so the registrations stay separate.
        /// </summary>
        public static void StartConnectionManager()
        {
            ConnectionManagers = CreateConnectionManagers();

            // The device repository is a container singleton, so every started transport shares
            // one instance.
            var deviceRepository = UnityContainer.Resolve<IDeviceRepository>();
            // FirstOrDefault passes over null slots because a type test on null is false, so this
            // yields null when USB is disabled.
            var usbConnectionManager = ConnectionManagers.FirstOrDefault(manager => manager is FtdiDeviceConnectionManager);
            IDeviceConnectionManager j1939ConnectionManager;
            IDeviceConnectionManager tcpConnectionManager;
         
            // Start USB transport if enabled
            if (usbConnectionManager != null)
            {
                // The worker is resolved with its period constructor argument overridden to 5000;
                // the enumerator service resolves to the singleton FtdiDeviceEnumerator.
                var usbInitParameters = new FtdiConnectionManagerInitParameters
                {
                    DevicePollingExecutionModel = UnityContainer.Resolve<BackgroundDeviceEnumeratorWorker>(new ParameterOverride("period", 5000)),
                    DeviceRepository = deviceRepository,
                    DeviceEnumeratorService = UnityContainer.Resolve<ControllerTools.Communication.IDeviceEnumeratorService>()
                };
                UnityContainer.RegisterInstance(typeof(BackgroundDeviceEnumeratorWorker), "ConnectionManagerPoller", usbInitParameters.DevicePollingExecutionModel, new ContainerControlledLifetimeManager());
                usbConnectionManager.Start(usbInitParameters);
                PresenterBinder.MessageBus.Send(new GenericMessage<IDeviceConnectionManager>(usbConnectionManager), MessageTokens.ConnectionManagerStarted);
                
                // Periodically update the list of controllers
                usbInitParameters.DevicePollingExecutionModel.Start();
            }
            
            // Start J1939 Transport if enabled
            j1939ConnectionManager = ConnectionManagers.FirstOrDefault(manager => manager is J1939DeviceConnectionManager);
            if (j1939ConnectionManager != null)
            {
                // The adapter enumerator is bound to this J1939 manager by overriding its
                // connectionManager constructor argument.
                var adapterEnumerator = UnityContainer.Resolve<J1939DeviceEnumerator>(new ParameterOverride("connectionManager", j1939ConnectionManager));
                // Constructed with an empty string argument; the polling worker again gets period
                // 5000.
                var initParameters = new J1939ConnectionManagerInitParameters(String.Empty)
                {
                    DeviceEnumerator = adapterEnumerator,
                    DevicePollingExecutionModel = UnityContainer.Resolve<BackgroundDeviceEnumeratorWorker>(new ParameterOverride("period", 5000)),
                    DeviceRepository = deviceRepository
                };
                UnityContainer.RegisterInstance(typeof(BackgroundDeviceEnumeratorWorker), "J1939ConnectionManagerPoller", initParameters.DevicePollingExecutionModel, new ContainerControlledLifetimeManager());
                j1939ConnectionManager.Start(initParameters);
                PresenterBinder.MessageBus.Send(new GenericMessage<IDeviceConnectionManager>(j1939ConnectionManager), MessageTokens.ConnectionManagerStarted);  
                initParameters.DevicePollingExecutionModel.Start();
            }

            // Start TCP Transport if enabled 
            tcpConnectionManager = ConnectionManagers.FirstOrDefault(manager => manager is TcpConnectionManager);
            if (tcpConnectionManager != null)
            {
                // Separate periodic execution model passed to the TCP enumerator as its receive
                // model; it is started last, after the polling worker.
                var taskScheduler = new PeriodicBackgroundExecutionModel(5);
                var tcpDeviceEnumerator = UnityContainer.Resolve<TcpDeviceEnumerator>(new ParameterOverride("connectionManager", tcpConnectionManager), new ParameterOverride("receiveExecutionModel", taskScheduler));
                var initParameters = new TcpConnectionManagerInitParameters
                {
                    DeviceEnumerator = tcpDeviceEnumerator,
                    DevicePollingExecutionModel = UnityContainer.Resolve<BackgroundDeviceEnumeratorWorker>(new ParameterOverride("period", 5000)),
                    DeviceRepository = deviceRepository
                };
                UnityContainer.RegisterInstance(typeof(BackgroundDeviceEnumeratorWorker), "TCPConnectionManagerPoller", initParameters.DevicePollingExecutionModel, new ContainerControlledLifetimeManager());
                tcpConnectionManager.Start(initParameters);
                PresenterBinder.MessageBus.Send(new GenericMessage<IDeviceConnectionManager>(tcpConnectionManager), MessageTokens.ConnectionManagerStarted); 
                initParameters.DevicePollingExecutionModel.Start();
                taskScheduler.Start();
            }
        }
        
        /// <summary>
        ///     The main entry point for the application.
        /// </summary>
        [STAThread]
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        private static void Main()
        {
            // Must come first: the presenter factory, the configuration steps and every helper
            // method resolve from this container.
            UnityContainer = new UnityContainer();

            /// Register types
            // Configuration-related services
            UnityContainer.RegisterType<IApplicationConfigurationService, FileConfigurationService>(new ContainerControlledLifetimeManager());
            // Like the registration above, these use ContainerControlledLifetimeManager and are
            // container singletons, so the configuration service loaded below is the same instance
            // CreateConnectionManagers reads later.
            UnityContainer.RegisterType<IConfigurationParser, XmlConfigurationParser>(new ContainerControlledLifetimeManager());
            UnityContainer.RegisterType<IParameterStoreService, StandardParameterStore>(new ContainerControlledLifetimeManager());

            // Device-related services
            UnityContainer.RegisterType<ControllerTools.Communication.IDeviceEnumeratorService, FtdiDeviceEnumerator>(new ContainerControlledLifetimeManager());
            UnityContainer.RegisterType<IDeviceRepository, DeviceRepository>(new ContainerControlledLifetimeManager());
            UnityContainer.RegisterType<IConfigurationFileLocator, ConfigurationFileLocator>(new ContainerControlledLifetimeManager());

            // Store/retrieve user application settings
            UnityContainer.RegisterType<ISettingsStorage, SettingsStorage>();

            // Rule of three
            UnityContainer.RegisterType<DeviceResolutionService>(new ContainerControlledLifetimeManager());

            // SettingsStorage above has no lifetime manager, so Unity creates a new instance on
            // each resolve, while this event log service is a singleton.
            UnityContainer.RegisterType<IEventLogService, EventLogService>(new ContainerControlledLifetimeManager());

            // Presenters created by WinFormsMvp are built through the container, so their
            // constructor dependencies come from the registrations above.
            PresenterBinder.Factory = new UnityPresenterFactory(UnityContainer);

            // Initialize the application environment and main form
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            string initialConfig = null;
            // Stays null unless the selection dialog is shown; later it decides whether the chosen
            // path may be saved as the default.
            OpenConfigurationView configView = null;

            // Get the initialization file (last used configuration file)
            initialConfig = GetInitialConfig();

            // Check if it exists
            if (!File.Exists(initialConfig))
            {
                // It doesn't have to exist.
                initialConfig = null;
            }

            // Reached when no file was remembered or the stored path no longer points to an
            // existing file.
            if (initialConfig == null)
            {
                // Search the standard configuration directories for configuration files
                List<string> searchLocations = GetConfigurationSearchDirectorys();

                // Count and Files are read after AddRange; with no files or several the user
                // chooses in a dialog, and with exactly one it is used directly.
                var configFileLocator = UnityContainer.Resolve<IConfigurationFileLocator>();

                // Check if another search location was provided by the user
                configFileLocator.AddRange(searchLocations);

                // Find/select configuration file
                if (configFileLocator.Count == 0 || configFileLocator.Count > 1)
                {
                    // If there is more than one config file found, let the user select the one to use
                    configView = new OpenConfigurationView();
                    // Cancel ends Main, so no window or transport starts; any result other than OK
                    // or Cancel leaves initialConfig null.
                    DialogResult result = configView.ShowDialog();
                    if (result == DialogResult.Cancel)
                    {
                        return;
                    }
                    else if (result == DialogResult.OK)
                    {
                        initialConfig = configView.SelectedFile;
                    }
                }
                else
                {
                    // Use the only configuration file found
                    initialConfig = configFileLocator.Files.FirstOrDefault();
                }
            }

            // Singleton configuration service; Initialize is called before LoadConfiguration.
            var mainThreadConfigurationService = UnityContainer.Resolve<IApplicationConfigurationService>();
            mainThreadConfigurationService.Initialize();

            // Load configuration file
            try
            {
                // A false result and any thrown exception both show a message box and return, so
                // Application.Run is never reached after a failed load.
                if (mainThreadConfigurationService.LoadConfiguration(initialConfig))
                {
                    // Register parameters from configuration file to make accessible to other parts of the application
                    var parameterStoreService = UnityContainer.Resolve<ControllerTools.Common.Parameters.IParameterStoreService>();
                    // Parameters from the loaded configuration are registered in the singleton
                    // parameter store.
                    if (parameterStoreService != null)
                    {
                        parameterStoreService.Register(mainThreadConfigurationService.GetConfiguration().Parameters);
                    }

                    // Store the configuration file the user has selected because it was loaded successfully
                    if (configView != null)
                    {
                        // Only a file picked in the dialog is saved, and only when the dialog's
                        // model flag asks for it; a failed save warns but startup continues.
                        if (configView.Model.UseAsDefaultConfiguration)
                        {
                            if (!SaveInitialConfig(initialConfig))
                            {
                                MessageBox.Show("Failed to save initial configuration for next run", "PELSALIX Electronics Controller Tools",
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }
                    }
                }
                else
                {
                    MessageBox.Show("Failed to load configuration", "Initialization Failed");
                    return;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Initialization Failed");
                return;
            }

            // We can't store presenters in our container or the environment duplicates.
            // So, we store them in the presenter binder application state.
            if (!PresenterBinder.ApplicationState.HasItem("CurrentConfiguration"))
            {
                // The HasItem check keeps the key from being added twice.
                PresenterBinder.ApplicationState.AddItem("CurrentConfiguration", mainThreadConfigurationService);
            }

            // Create the applications main form
            Application.Run(new ControllerToolsApplicationContext());
        }

        /// <summary>
        ///     Create connection managers.
        ///     Creates the specific connection managers that will be running on initialization
        /// </summary>
        /// <returns></returns>
        private static IDeviceConnectionManager[] CreateConnectionManagers()
        {
            // Reads connection settings from the singleton configuration service, so the
            // configuration must already be loaded.
            var connectionConfiguration = UnityContainer.Resolve<IApplicationConfigurationService>().GetConfiguration().ConnectionSettings;

            // One slot per transport, indexed by the ConnectionType value cast to int; a disabled
            // transport keeps a null slot.
            var ret = new IDeviceConnectionManager[3];

            var connectionManagerFactory = new ConnectionManagerFactory();
            ret[(int) ConnectionType.Usb] = (connectionConfiguration.EnableUsb) ? connectionManagerFactory.GetConnectionManager(ConnectionType.Usb) : null;
            ret[(int) ConnectionType.J1939] = (connectionConfiguration.EnableJ1939) ? connectionManagerFactory.GetConnectionManager(ConnectionType.J1939) : null;
            // The TCP manager is created regardless of configuration flags, unlike USB and J1939.
            ret[(int) ConnectionType.Tcp] = connectionManagerFactory.GetConnectionManager(ConnectionType.Tcp);

            return ret;
        }

        /// <summary>
        /// ISettingsStorage is registered without a lifetime manager, so each of these helpers
        /// resolves and works on a new instance.
        /// </summary>
        private static string GetInitialConfig()
        {
            return UnityContainer.Resolve<ISettingsStorage>().GetInitialConfigFile();
        }

        private static bool SaveInitialConfig(string path)
        {
            return UnityContainer.Resolve<ISettingsStorage>().SetInitialConfigFile(path);
        }

        private static List<string> GetConfigurationSearchDirectorys()
        {
            return UnityContainer.Resolve<ISettingsStorage>().GetConfigurationSearchDirectorys();
        }
    }
}
