using System;
using System.Linq;
using PrivaZo.ControllerTools.Common;

namespace PrivaZo.ControllerTools.Communication
{
    /// <summary>
    /// The FTDI Device Connection Mananager is responsible for maintaining the device connection
    /// manager lifetime, which covers:
    /// 
    /// Initialization:
    /// During initialization, the user will supply the FtdiConnectionManagerInitParameters class
    /// which contains the settings that are needed to fulfill the enumeration need.  This allows
    /// control of the polling and multi-task enumeration state.
    /// 
    /// </summary>
    public class FtdiDeviceConnectionManager : IDeviceConnectionManager
    {
        /// <summary>
        /// The collection class that holds all available connection information
        /// for the devices found in the FTDI enumeration
        /// </summary>
        private IDeviceRepository _deviceRepository;

        /// <summary>
        /// The FTDI device enumerator, which locates all available devices
        /// to switch between USB and J1939 type communications.
        /// </summary>
        private IDeviceEnumeratorService _deviceEnumeratorService;

        /// <summary>
        /// Property accessor for the Enumerator service.
        /// </summary>
        public IDeviceEnumeratorService Enumerator
        {
            // Stays null until Start has run.
            get
            {
                return _deviceEnumeratorService;
            }
        }

        /// <summary>
        /// Lock object used for ensuring synchronized access to the Connect member method
        /// and the enumeration run.
        /// </summary>
        private readonly object _lock = new object();

        /// <summary>
        /// The Ftdi connection manager class constructor.
        /// </summary>
        public FtdiDeviceConnectionManager()
        {
            
        }

        /// <summary>
        /// The communication manager startup method.
        /// </summary>
        /// <param name="parameters"></param>
        public void Start(ConnectionManagerInitParameters parameters)
        {
            // Convert the parameters presented into the usable class
            var initParameters = parameters as FtdiConnectionManagerInitParameters;
            // Only FTDI init parameters are accepted; any other type, or null, throws.
            if (initParameters == null)
            {
                throw new ArgumentException("parameters");
            }

            lock (_lock)
            {
                _deviceRepository = initParameters.DeviceRepository;
                _deviceEnumeratorService = initParameters.DeviceEnumeratorService;

                // Each call to Start adds another subscription to the enumerator.
                _deviceEnumeratorService.EnumerationCompleted += this.DeviceEnumeratorServiceOnEnumerationCompleted;

                // Establish the method and execution model that will run the polling sequence
                // for enumeration.
                initParameters.DevicePollingExecutionModel.Target = this.ExecuteDevicePolling;
            }
        }

        /// <summary>
        /// This method exists as a placeholder in case there gets to be a requirement to
        /// shutdown the misc items that are running within the Device Connection Manager.
        /// </summary>
        public void Stop()
        {
        }

        /// <summary>
        /// Handler for the device enumerator finishing its run.
        /// </summary>
        /// <param name="enumerator"></param>
        /// <param name="discoveredDevices"></param>
        private void DeviceEnumeratorServiceOnEnumerationCompleted(IDeviceEnumeratorService enumerator, System.Collections.Generic.IList<IDeviceConnection> discoveredDevices)
        {
        }

        /// <summary>
        /// The method that is executed by the polling model
        /// </summary>
        /// <returns></returns>
        private bool ExecuteDevicePolling()
        {
            // Returning false means Start has not yet supplied an enumerator.
            if (_deviceEnumeratorService == null)
            {
                return false;
            }

            lock (_lock)
            {
                // StartEnumeration only queues background work, so the lock is held briefly.
                _deviceEnumeratorService.StartEnumeration();
            }

            return true;
        }

        public IDeviceConnection Connect(ConnectionParameters parameters)
        {
            var ftdiParameters = parameters as FtdiConnectionParameters;
            if (ftdiParameters == null)
            {
                throw new ArgumentException("Invalid type of connection parameters", "parameters");
            }

            IDeviceConnection returnValue;
            lock (_lock)
            {
                // Connect only finds a device that enumeration has already put in the repository;
                // it never opens a connection. It returns null when no device matches, and throws
                // if Start has not run.
                returnValue = _deviceRepository.GetAllConnections().FirstOrDefault(d => d.Address == ftdiParameters.SourceAddress);
            }
            return returnValue;
        }

        /// <summary>
        /// Always reports available; no hardware check is made.
        /// </summary>
        public bool IsAvailable()
        {
            return true;
        }
    }
}
