/*
 * Event log service that registers connections and records when they close. It can clear all
 * events or only one connection's events. It returns a connection's events as an
 * ObservableCollection, which raises change notifications.
 */
using System.Collections.ObjectModel;
using PrivaZo.ControllerTools.Communication;
using PrivaZo.ControllerTools.Models;

namespace PrivaZo.ControllerTools.Services
{
    public interface IEventLogService
    {
        void AddConnection(IDeviceConnection connection);

        void ConnectionClosed(IDeviceConnection connection);

        void Clear();

        void Clear(IDeviceConnection connection);

        ObservableCollection<LoggedEvent> GetEvents(IDeviceConnection connection);
    }
}
