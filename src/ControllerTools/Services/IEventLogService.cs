/*
 * Contract for per-connection event logs: register a connection, mark it closed, clear one or all
 * logs, and fetch a connection's events as an observable collection.
 */
using ControllerTools.Communication;
using ControllerTools.Models;

namespace ControllerTools.Services
{
    public interface IEventLogService
    {
        void AddConnection(IDeviceConnection connection);
        void ConnectionClosed(IDeviceConnection connection);
        void Clear();
        void Clear(IDeviceConnection connection);
        System.Collections.ObjectModel.ObservableCollection<LoggedEvent> GetEvents(IDeviceConnection connection);
    }
}
