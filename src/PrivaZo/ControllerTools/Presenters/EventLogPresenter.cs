/*
 * Mirrors the event log of the active device connection into the view's message list. Activate
 * fetches the events collection from IEventLogService, copies its current items into
 * View.Model.Messages and subscribes to its change notifications. Deactivate unsubscribes and
 * drops the collection. The view's activation and deactivation events, hooked once the view has
 * loaded, drive these two calls. The Clear button asks the service to clear the log for the stored
 * connection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using PrivaZo.ControllerTools.Common;
using PrivaZo.ControllerTools.Communication;
using PrivaZo.ControllerTools.Models;
using PrivaZo.ControllerTools.Services;
using PrivaZo.ControllerTools.Views;
using NLog;
using WinFormsMvp;
using WinFormsMvp.Binder;

namespace PrivaZo.ControllerTools.Presenters
{
	internal class EventLogPresenter : Presenter<IEventLogView>, IMainPartPresenter
    {
        private readonly IEventLogService _eventLogService;
        /// <summary>
        /// The collection currently subscribed to; it is null while deactivated.
        /// </summary>
        private ObservableCollection<LoggedEvent> _currentEventsList;

        private static readonly Logger Log = LogManager.GetLogger("EventLogPresenter");

        public EventLogPresenter(IEventLogView view, IEventLogService eventLogService) : base(view)
        {
            _eventLogService = eventLogService;
            View.Load += ViewOnLoad;
            View.ClearClicked += ViewOnClearClicked;
        }

        private void ViewOnClearClicked(object sender, EventArgs eventArgs)
        {
            // Before any successful Activate the connection is null, and Clear does nothing.
            if (View.Model.ActiveConnection != null)
            {
                _eventLogService.Clear(View.Model.ActiveConnection);
            }
        }

        private void ViewOnLoad(object sender, EventArgs eventArgs)
        {
            View.Model = new EventLogModel();

            // These handlers are hooked only when the view loads, so activation events raised
            // before that are not handled here.
            View.ViewActivated += ViewOnViewActivated;
            View.ViewDeactivated += ViewOnViewDeactivated;

            Log.Debug("Calling Activate from ViewOnLoad");
            Activate();
        }

        private void ViewOnViewDeactivated(object sender, EventArgs eventArgs)
        {
            Deactivate();
        }

        private void ViewOnViewActivated(object sender, EventArgs eventArgs)
        {
            Log.Debug("Calling Activate from ViewOnViewActivated");
            Activate();
        }

        public void Activate()
        {
            // Without an active connection nothing changes, and any earlier subscription stays in
            // place.
            if (!PresenterBinder.ApplicationState.HasItem("ActiveConnection")) return;

            View.Model.ActiveConnection = PresenterBinder.ApplicationState.GetItem<IDeviceConnection>("ActiveConnection");

            Deactivate();
            _currentEventsList = _eventLogService.GetEvents(View.Model.ActiveConnection);
            // Any previous subscription is dropped first, so each new event is added only once.
            _currentEventsList.CollectionChanged += CurrentListOnCollectionChanged;

            // ToList takes a copy, so the loop runs over a fixed set of items even if the service
            // adds events during it.
            var items = _currentEventsList.ToList();

            View.RefreshMessages();
            View.Model.Messages.Clear();
            foreach (var item in items)
            {
                Log.Debug("Activate: Message added " + item.Message);
                View.Model.Messages.Add(item);
            }
        }

        private void CurrentListOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            if (sender == null)
            {
                return;
            }

            switch (notifyCollectionChangedEventArgs.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var item in notifyCollectionChangedEventArgs.NewItems)
                    {
                        Log.Debug("NotifyCollectionChanged: Message added " + ((LoggedEvent) item).Message);
                        // Adds are marshalled through View.Invoke. Remove and Reset below change
                        // Messages on whichever thread raised the event.
                        View.Invoke(()=>
                        {
                            View.Model.Messages.Add(item);
                        });

                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var oldItem in notifyCollectionChangedEventArgs.OldItems)
                    {
                        View.Model.Messages.Remove((LoggedEvent) oldItem);
                    }
                    break;
                // Replace and Move leave Messages unchanged but still lead to RefreshMessages.
                case NotifyCollectionChangedAction.Replace:
                    break;
                case NotifyCollectionChangedAction.Move:
                    break;
                case NotifyCollectionChangedAction.Reset:
                    View.Model.Messages.Clear();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            View.RefreshMessages();

        }

        /// <summary>
        /// Calling it again when nothing is subscribed does nothing.
        /// </summary>
        public void Deactivate()
        {
            if (_currentEventsList != null)
            {
                _currentEventsList.CollectionChanged -= CurrentListOnCollectionChanged;
                _currentEventsList = null;
            }
        }
    }
}
