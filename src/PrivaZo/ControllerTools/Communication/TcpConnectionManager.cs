/*
 * Sets up TCP device handling. Start stores the repository and the TCP device enumerator from the
 * init parameters and installs ExecuteDevicePolling as the target of the polling execution model,
 * so each poll runs one enumeration. Stop closes every TcpDeviceConnection in the repository, and
 * Connect is not supported.
 */
using System;
using PrivaZo.ControllerTools.Common;
using PrivaZo.ControllerTools.Common.Device;
using PrivaZo.ControllerTools.Common.Parameters;

namespace PrivaZo.ControllerTools.Communication
{
    public class TcpConnectionManager : IDeviceConnectionManager
    {
        private IDeviceRepository _deviceRepository;

        /// <summary>
        /// Shared by Start and each poll, so an enumeration cannot run while Start is replacing the
        /// fields.
        /// </summary>
        private readonly Object _lock = new Object();

        private IDeviceEnumeratorService _deviceEnumeratorService;
        public IDeviceEnumeratorService Enumerator { get { return _deviceEnumeratorService; } }
        public IDeviceConnection Connect(ConnectionParameters parameters)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Requires TcpConnectionManagerInitParameters and throws ArgumentException otherwise. A
        /// DeviceEnumerator that is not a TcpDeviceEnumerator leaves the enumerator null, and polls
        /// then return false.
        /// </summary>
        public void Start(ConnectionManagerInitParameters parameters)
        {
            lock (_lock)
            {
                var managerInitParameters = parameters as TcpConnectionManagerInitParameters;

                if (!(parameters is TcpConnectionManagerInitParameters))
                {
                    throw new ArgumentException("Expected instance of TcpConnectionManagerInitParameters", "parameters");
                }
                _deviceRepository = parameters.DeviceRepository;


                _deviceEnumeratorService = parameters.DeviceEnumerator as TcpDeviceEnumerator;

                managerInitParameters.DevicePollingExecutionModel.Target = ExecuteDevicePolling;
            }
        }

        /// <summary>
        /// Returns false without enumerating until Start has stored a TCP enumerator.
        /// </summary>
        private bool ExecuteDevicePolling()
        {
            if (_deviceEnumeratorService == null)
            {
                return false;
            }
            lock (_lock)
            {
                _deviceEnumeratorService.StartEnumeration();
            }
            return true;
        }

        /// <summary>
        /// Uses the repository stored by Start, so Start must have run first.
        /// </summary>
        public void Stop()
        {
            foreach (var connection in _deviceRepository.Get(d => d is TcpDeviceConnection))
            {
                connection.Close();
            }
        }
    }

    public class TcpConnectionParameters : ConnectionParameters
    {
        public string IpAddress { get; set; }
        public short Port;
    }

    public class TcpConnectionManagerInitParameters : ConnectionManagerInitParameters
    {
        public IExecutionModel DevicePollingExecutionModel { get; set; }
    }
}
