/*
 * Starts the controller tools application and brings up its device connections. Main registers the
 * services in a Unity container, mostly as singletons, and picks a configuration file: first the
 * stored initial path, then a directory search, then a dialog if the search finds no file or
 * several. It loads that file and registers its parameters in the parameter store. It then runs an
 * application context that shows the main view and calls StartConnectionManager.
 * StartConnectionManager reads the loaded configuration's connection settings, so it must run
 * after the configuration is loaded; for each manager present it starts the manager, announces it
 * on the message bus and then starts its poller.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Unity;
using Unity.Lifetime;
using Unity.Resolution;
using WinFormsMvp.Binder;
using WinFormsMvp.Messaging;
using PrivaZo.ControllerTools.Common.Configuration;
using PrivaZo.ControllerTools.Common.Parameters;
using PrivaZo.ControllerTools.Communication;
using PrivaZo.ControllerTools.Common.Device;
using PrivaZo.ControllerTools.Presenters;
using WinFormsMvp.Unity;
using PrivaZo.ControllerTools.Services;
using PrivaZo.ControllerTools.Common;
using PrivaZo.ControllerTools.Views;
using PrivaZo.ControllerTools.Properties;
using System.IO;

namespace PrivaZo.ControllerTools
{
    public static class Program
    {
        /// <summary>
        /// Set once at the start of Main. Every later Resolve call in this class goes through this
        /// container.
        /// </summary>
        public static IUnityContainer UnityContainer;
        /// <summary>
        /// Stays null until StartConnectionManager runs, and is replaced each time that method is
        /// called.
        /// </summary>
        public static IDeviceConnectionManager[] ConnectionManagers;
        private static readonly Logger Log = LogManager.GetLogger("Program");

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            UnityContainer = new UnityContainer();
            // Types registered with ContainerControlledLifetimeManager are singletons within this
            // container, so every Resolve returns the same instance.
            UnityContainer.RegisterType<IApplicationConfigurationService, FileConfigurationService>(new ContainerControlledLifetimeManager());
            UnityContainer.RegisterType<IConfigurationParser, XmlConfigurationParser>(new ContainerControlledLifetimeManager());
            UnityContainer.RegisterType<IParameterStoreService, StandardParameterStore>(new ContainerControlledLifetimeManager());
            UnityContainer.RegisterType<IDeviceEnumeratorService, FtdiDeviceEnumerator>(new ContainerControlledLifetimeManager());
            UnityContainer.RegisterType<IDeviceRepository, DeviceRepository>(new ContainerControlledLifetimeManager());
            UnityContainer.RegisterType<IConfigurationFileLocator, ConfigurationFileLocator>(new ContainerControlledLifetimeManager());
            // This one is registered without a lifetime manager, so each Resolve builds a new
            // instance. The three settings helpers below therefore each get their own.
            UnityContainer.RegisterType<ISettingsStorage, SettingsStorage>();
            UnityContainer.RegisterType<DeviceResolutionService>(new ContainerControlledLifetimeManager());
            UnityContainer.RegisterType<IEventLogService, EventLogService>(new ContainerControlledLifetimeManager());
            // Presenters bound by WinFormsMvp are created through this container, so they receive
            // the singletons registered above.
            PresenterBinder.Factory = new UnityPresenterFactory(UnityContainer);

            // SetCompatibleTextRenderingDefault must be called before the first window is created,
            // which is why these calls come before the dialog below.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            string configToLoad = null;
            OpenConfigurationView openConfigView = null;

            configToLoad = GetInitialConfig();
            // File.Exists returns false for a null path, so a missing stored setting and a stale
            // path are both reset to null here.
            if(!File.Exists(configToLoad))
            {
                // clear the stored initial config location if it is not valid
                configToLoad = null;
            }

            if (configToLoad == null)
            {
                // figure out what configuration to use
                // look in a bunch of directories for the configuration files
                List<string> searchDirectories = GetConfigurationSearchDirectorys();

                var fileLocator = UnityContainer.Resolve<IConfigurationFileLocator>();
                fileLocator.AddRange(searchDirectories);

                // Example: the search finds two files, so the user is asked to choose; if it finds
                // exactly one, that file is used without a dialog.
                if (fileLocator.Count == 0 || fileLocator.Count > 1)
                {
                    // either no configurations, or too many configurations. We should ask the user what they want to use.
                    openConfigView = new OpenConfigurationView();
                    DialogResult result = openConfigView.ShowDialog();
                    if (result == DialogResult.Cancel)
                    {
                        // The user is not sure what they want, so just exit.
                        return;
                    }
                    // If the dialog returns anything other than Cancel or OK, configToLoad stays
                    // null and is still passed to LoadConfiguration.
                    if (result == DialogResult.OK)
                    {
                        configToLoad = openConfigView.SelectedFile;
                    }
                }
                else
                {
                    // exactly one configuration was found
                    configToLoad = fileLocator.Files.FirstOrDefault();
                }
            }

            // Initialize is called before LoadConfiguration.
            var appConfigurationService = UnityContainer.Resolve<IApplicationConfigurationService>();
            appConfigurationService.Initialize();
            // The try block covers only loading, parameter registration and saving the default. A
            // failure there shows the message and returns before Application.Run, so no main
            // window opens.
            try
            {
                // When LoadConfiguration returns false, no parameters are registered and no
                // default is saved, but execution still reaches Application.Run.
                if (appConfigurationService.LoadConfiguration(configToLoad))
                {
                    IParameterStoreService parameterRepository = UnityContainer.Resolve<IParameterStoreService>();
                    if (parameterRepository != null)
                    {
                        // The store is a singleton, so these parameters are visible to every later
                        // consumer that resolves IParameterStoreService.
                        parameterRepository.Register(appConfigurationService.GetConfiguration().Parameters);
                    }
                    // openConfigView is non-null only when the dialog was shown, so a default is
                    // saved only for a file the user picked.
                    if (openConfigView != null)
                    {
                        if (openConfigView.Model.UseAsDefaultConfiguration)
                        {
                            bool success = SaveInitialConfig(configToLoad);
                            if (!success)
                            {
                                MessageBox.Show("Failed to save initial configuration for next run", "PELSALIX Electronics Controller Tools", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Initialization Failed");
                return;
            }

            // Application.Run blocks until the context calls ExitThread, which happens when the
            // main view closes.
            Application.Run(new ControllerToolsApplicationContext()); // Main window is opened and shown in the application context.
        }

        private static IDeviceConnectionManager[] CreateConnectionManagers()
        {
            var connectionConfig = UnityContainer.Resolve<IApplicationConfigurationService>().GetConfiguration().ConnectionSettings;
            // The array has fixed slots: 0 holds the USB (Ftdi) manager, 1 holds J1939 and 2 holds
            // TCP. A disabled transport leaves a null in its slot.
            IDeviceConnectionManager[] connectionManagers = new IDeviceConnectionManager[3];
            ConnectionManagerFactory connectionFactory = new ConnectionManagerFactory();
            connectionManagers[0] = connectionConfig.EnableUsb ? connectionFactory.GetConnectionManager(ConnectionType.Ftdi) : null;
            connectionManagers[1] = connectionConfig.EnableJ1939 ? connectionFactory.GetConnectionManager(ConnectionType.J1939) : null;
            // The TCP connection is always created.
            connectionManagers[2] = connectionFactory.GetConnectionManager(ConnectionType.Tcp);
            return connectionManagers;
        }

        public static void StartConnectionManager()
        {
            // Each call builds new managers from the configuration that is loaded at that moment.
            ConnectionManagers = CreateConnectionManagers();

            //once USB has been enabled, the repository must exist for the connection manager to register with
            IDeviceRepository repository = UnityContainer.Resolve<IDeviceRepository>();

            //USB INIT
            IDeviceConnectionManager ftdiConnectionManager = ConnectionManagers.FirstOrDefault(manager => manager is FtdiDeviceConnectionManager);

            // The `is` test in FirstOrDefault is false for a null slot, so a disabled USB slot
            // ends up here as null and this block is skipped.
            if (ftdiConnectionManager != null)
            {
                // The worker type is not registered by name for plain resolution, so each unnamed
                // Resolve builds a separate worker. The "period" override supplies its constructor
                // argument.
                BackgroundDeviceEnumeratorWorker pollingExecution = UnityContainer.Resolve<BackgroundDeviceEnumeratorWorker>(new ParameterOverride("period", 5000));
                FtdiConnectionManagerInitParameters ftdiInitParameters = new FtdiConnectionManagerInitParameters
                {
                    DevicePollingExecutionModel = pollingExecution,
                    DeviceRepository = repository,
                    DeviceEnumeratorService = UnityContainer.Resolve<IDeviceEnumeratorService>()

                };

                // Registering the worker under a name lets other code resolve this same poller
                // later by that name.
                UnityContainer.RegisterInstance(typeof(BackgroundDeviceEnumeratorWorker), "ConnectionManagerPoller", ftdiInitParameters.DevicePollingExecutionModel, new ContainerControlledLifetimeManager());
                // The manager receives its parameters and the started message is sent before the
                // poller starts, so listeners hear of the manager before any polling runs.
                ftdiConnectionManager.Start(ftdiInitParameters);
                PresenterBinder.MessageBus.Send(new GenericMessage<IDeviceConnectionManager>(ftdiConnectionManager), MessageTokens.ConnectionManagerStarted); // notify the main view (if it is open) that the connection manager has been started
                ftdiInitParameters.DevicePollingExecutionModel.Start();
            }

            //J1939 INIT
            IDeviceConnectionManager j1939ConnectionManager = ConnectionManagers.FirstOrDefault(manager => manager is J1939DeviceConnectionManager);
            if (j1939ConnectionManager != null)
            {
                // The enumerator is built around this specific manager through the
                // "connectionManager" constructor override.
                J1939DeviceEnumerator j1939DeviceEnumerator = UnityContainer.Resolve<J1939DeviceEnumerator>(new ParameterOverride("connectionManager", j1939ConnectionManager));
                J1939ConnectionManagerInitParameters connectionParams = new J1939ConnectionManagerInitParameters(string.Empty)
                {
                    DeviceEnumerator = j1939DeviceEnumerator,
                    DevicePollingExecutionModel = UnityContainer.Resolve<BackgroundDeviceEnumeratorWorker>(new ParameterOverride("period", 5000)),
                    DeviceRepository = repository
                };
                UnityContainer.RegisterInstance(typeof(BackgroundDeviceEnumeratorWorker), "J1939ConnectionManagerPoller", connectionParams.DevicePollingExecutionModel, new ContainerControlledLifetimeManager());
                j1939ConnectionManager.Start(connectionParams);
                PresenterBinder.MessageBus.Send(new GenericMessage<IDeviceConnectionManager>(j1939ConnectionManager), MessageTokens.ConnectionManagerStarted); // notify the main view (if it is open) that the connection manager has been started
                connectionParams.DevicePollingExecutionModel.Start();
            }

            //TCP INIT
            IDeviceConnectionManager tcpConnectionManager = ConnectionManagers.FirstOrDefault(manager => manager is TcpConnectionManager);
            if (tcpConnectionManager != null)
            {
                // This is a separate execution model for receiving data. It is started only after
                // the poller, at the end of this block.
                PeriodicBackgroundExecutionModel deviceReceiveExecutionModel = new PeriodicBackgroundExecutionModel(5);
                var wifi = UnityContainer.Resolve<IApplicationConfigurationService>().GetConfiguration().ConnectionSettings.Wifi;
                // When the configuration has no Wifi section, an empty address is passed instead
                // of null.
                TcpDeviceEnumerator tcpDeviceEnumeratorService = UnityContainer.Resolve<TcpDeviceEnumerator>(new ParameterOverride("connectionManager", tcpConnectionManager), new ParameterOverride("receiveExecutionModel", deviceReceiveExecutionModel), new ParameterOverride("address", wifi?.Address ?? string.Empty));
                TcpConnectionManagerInitParameters tcpInitParameters = new TcpConnectionManagerInitParameters
                {
                    DeviceEnumerator = tcpDeviceEnumeratorService,
                    DevicePollingExecutionModel = UnityContainer.Resolve<BackgroundDeviceEnumeratorWorker>(new ParameterOverride("period", 5000)),
                    DeviceRepository = repository
                };

                // Registered under its own name so that it stays separate from the USB and J1939
                // pollers.
                UnityContainer.RegisterInstance(typeof(BackgroundDeviceEnumeratorWorker), "TCPConnectionManagerPoller", tcpInitParameters.DevicePollingExecutionModel, new ContainerControlledLifetimeManager());

                tcpConnectionManager.Start(tcpInitParameters);
                PresenterBinder.MessageBus.Send(new GenericMessage<IDeviceConnectionManager>(tcpConnectionManager), MessageTokens.ConnectionManagerStarted); // notify the main view (if it is open) that the connection manager has been started

                tcpInitParameters.DevicePollingExecutionModel.Start();
                // Both execution models are started only after the TCP manager has been started
                // and announced.
                deviceReceiveExecutionModel.Start();
            }
        }

        /// <summary>
        /// May return a path that no longer exists; Main checks it with File.Exists.
        /// </summary>
        private static string GetInitialConfig()
        {
            return UnityContainer.Resolve<ISettingsStorage>().GetInitialConfigFile();
        }

        /// <summary>
        /// Returns the storage's success flag; Main warns the user when it is false.
        /// </summary>
        private static bool SaveInitialConfig(string path)
        {
            return UnityContainer.Resolve<ISettingsStorage>().SetInitialConfigFile(path);
        }

        private static List<string> GetConfigurationSearchDirectorys()
        {
            return UnityContainer.Resolve<ISettingsStorage>().GetConfigurationSearchDirectorys();
        }
    }

    /// <summary>
    /// Makes the main view the application's main form and ends the message loop when that view
    /// closes.
    /// </summary>
    class ControllerToolsApplicationContext : ApplicationContext
    {
        public ControllerToolsApplicationContext()
        {
            MainView openView = new MainView();

            // Handle the main view Close event by calling ExitThread to close all the application threads
            openView.Closed += (sender, args) => ExitThread();
            // Show it
            openView.Show();
            // Set it as the application main form
            MainForm = openView;

            // Called after the view is shown, so the main view is already open when the
            // ConnectionManagerStarted messages are sent.
            Program.StartConnectionManager();
        }
    }

}
