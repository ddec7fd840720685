/*
 * Keeps one observable list of parsed device log events per device connection. AddConnection
 * creates the list and subscribes to the connection's debug messages. Each message is parsed by
 * LoggedEventParser, stamped with the message time, appended to that connection's list and also
 * written to the NLog logger at a matching level. ConnectionClosed drops the list, and Clear
 * empties one list or all of them. A single lock guards all access to the dictionary and its
 * lists.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PrivaZo.ControllerTools.Common.Device;
using PrivaZo.ControllerTools.Communication;
using PrivaZo.ControllerTools.Models;
using NLog;

namespace PrivaZo.ControllerTools.Services
{
    internal class EventLogService : IEventLogService
    {
        /// <summary>
        /// Keyed by connection instance; a key exists only between AddConnection and
        /// ConnectionClosed.
        /// </summary>
        private IDictionary<IDeviceConnection, ObservableCollection<LoggedEvent>> _events;
        private readonly object _lock = new object();
        private static readonly Logger Log = LogManager.GetLogger("FalconEventLog");
        public EventLogService()
        {
            _events = new Dictionary<IDeviceConnection, ObservableCollection<LoggedEvent>>();
        }
        
        public ObservableCollection<LoggedEvent> GetEvents(IDeviceConnection connection)
        {
            // A null connection returns null. A connection that was never added, or was already
            // closed, makes the dictionary indexer throw KeyNotFoundException.
            if (connection != null) 
            {
                lock (_lock)
                {
                    return _events[connection];
                }
            }
            return null;
        }

        public void Clear()
        {
            // Passing null means clearing the lists of all connections.
            Clear(null);
        }

        public void Clear(IDeviceConnection connection)
        {
            // Locks on _lock, the same lock used by AddConnection and
            // ConnectionClosed.
            lock (_lock)
            {
                if (connection == null)
                {
                    foreach (IDeviceConnection con in _events.Keys)
                    {
                        _events[con].Clear();
                    }
                    return;
                }
                if (_events.ContainsKey(connection))
                {
                    _events[connection].Clear();
                }
            }

        }

        public void AddConnection(IDeviceConnection connection)
        {
            lock (_lock)
            {
                // Adding the same connection twice neither replaces its list nor subscribes the
                // handler a second time.
                if ( ! _events.ContainsKey(connection))
                {
                    _events.Add(connection, new ObservableCollection<LoggedEvent>());
                    connection.DebugMessageReceived += ConnectionOnDebugMessageReceived;
                }
            }
        }

        private void ConnectionOnDebugMessageReceived(IDeviceConnection device, DebugMessageReceivedEventArgs debugMessageReceivedEventArgs)
        {

            lock (_lock)
            {
                // The handler stays subscribed after ConnectionClosed, so messages from a
                // connection whose entry was removed are dropped here.
                if (_events.ContainsKey(device))
                {
                    var loggedEvent = LoggedEventParser.Parse(debugMessageReceivedEventArgs.Message);
                    // Parse returns null only for a null message, which is then skipped.
                    if (loggedEvent != null)
                    {
                        // The parser leaves Timestamp unset, so the time is taken from the event
                        // args.
                        loggedEvent.Timestamp = debugMessageReceivedEventArgs.Timestamp;
                        _events[device].Add(loggedEvent);
                        LogMapper(loggedEvent.Level, loggedEvent.Message);
                    }
                }
            }
        }

        public void ConnectionClosed(IDeviceConnection connection)
        {
            lock (_lock)
            {
                if (_events.ContainsKey(connection))
                {
                    if (Log.IsInfoEnabled)
                    {
                        Log.Info("EventLogService - Connection removed");
                    }
                    _events.Remove(connection);
                }
            }
        }

        /// <summary>
        /// Collapses the device levels onto four logger levels; for example, Notice goes to Warn
        /// and Alert goes to Error. A level with no case here is not logged.
        /// </summary>
        private void LogMapper(EventLogLevel level, string message)
        {
            switch (level)
            {
                case EventLogLevel.None:
                case EventLogLevel.Debug:
                    Log.Debug(message);
                    break;
                case EventLogLevel.Emergency:
                case EventLogLevel.Alert:
                case EventLogLevel.Critical:
                case EventLogLevel.Error:
                    Log.Error(message);
                    break;
                case EventLogLevel.Warning:
                case EventLogLevel.Notice:
                    Log.Warn(message);
                    break;
                case EventLogLevel.Info:
                    Log.Info(message);
                    break;
            }
        }
    }
}
