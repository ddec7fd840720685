namespace ControllerTools.Presenters
{
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;

    using ControllerTools.Common.Configuration;
    using ControllerTools.Common.Device;
    using ControllerTools.Communication;
    using ControllerTools.Models;
    using ControllerTools.Services;
    using ControllerTools.Views;

    using NLog;

    using WinFormsMvp;
    using WinFormsMvp.Binder;

    /// <summary>
    /// The event log presenter.
    /// </summary>
    internal class EventLogPresenter : Presenter<IEventLogView>, IMainPartPresenter
    {
        /// <summary>
        /// The log.
        /// </summary>
        private static readonly Logger Log = LogManager.GetLogger("EventLogPresenter");

        /// <summary>
        /// The event log service.
        /// </summary>
        private IEventLogService _eventLogService;

        /// <summary>
        /// The current events list.
        /// </summary>
        private ObservableCollection<LoggedEvent> _currentEventsList;

        /// <summary>
        /// Initializes a new instance of the <see cref="EventLogPresenter"/> class.
        /// </summary>
        /// <param name="view">
        /// The view.
        /// </param>
        /// <param name="eventLogService">
        /// The event log service.
        /// </param>
        public EventLogPresenter(IEventLogView view, IEventLogService eventLogService) : base(view)
        {
            this._eventLogService = eventLogService;

            view.Load += this.ViewOnLoad;
            this.View.ClearClicked += this.ViewOnClearClicked;
        }

        /// <summary>
        /// The activate.
        /// </summary>
        public void Activate()
        {
            // Without an active connection in the shared application state, activation leaves the
            // message list unchanged.
            if (PresenterBinder.ApplicationState.HasItem("ActiveConnection"))
            {
                this.View.Model.ActiveConnection =
                    PresenterBinder.ApplicationState.GetItem<IDeviceConnection>("ActiveConnection");

                // The service's list is observed live, so later events reach the view through the
                // change handler.
                this.Deactivate();
                this._currentEventsList = this._eventLogService.GetEvents(
                    this.View.Model.ActiveConnection);

                this._currentEventsList.CollectionChanged += this.CurrentListOnCollectionChanged;

                // A snapshot is copied so that events added while the messages are rebuilt do not
                // change the loop.
                var events = this._currentEventsList.ToList();

                // Messages are cleared before refilling so that repeated activation does not
                // duplicate entries.
                this.View.Model.Messages.Clear();
                foreach (var loggedEvent in events)
                    {
                        Log.Debug("Activate: Message added " + loggedEvent.Message);
                    this.View.Model.Messages.Add(loggedEvent);
                }

                this.View.RefreshMessages();
            }
        }

        /// <summary>
        /// The deactivate.
        /// </summary>
        public void Deactivate()
        {
            if (this._currentEventsList != null)
            {
                // Unhooking stops changes to a deactivated log from reaching the view.
                this._currentEventsList.CollectionChanged -= this.CurrentListOnCollectionChanged;
                this._currentEventsList = null;
            }
        }

        /// <summary>
        /// The view on clear clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="eventArgs">The event args.</param>
        private void ViewOnClearClicked(object sender, EventArgs eventArgs)
        {
            if (this.View.Model.ActiveConnection != null)
            {
                this._eventLogService.Clear(this.View.Model.ActiveConnection);
            }
        }

        /// <summary>
        /// The view on load.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="eventArgs">
        /// The event args.
        /// </param>
        private void ViewOnLoad(object sender, EventArgs eventArgs)
        {
            // The model and activation handlers are set on load so the model exists before the
            // first activation uses it.
            this.View.Model = new EventLogModel();
            this.View.ViewActivated += this.ViewOnViewActivated;
            this.View.ViewDeactivated += this.ViewOnViewDeactivated;

            Log.Debug("Calling Activate from ViewOnLoad");
            this.Activate();
        }

        /// <summary>
        /// The on view deactivated.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="eventArgs">
        /// The event args.
        /// </param>
        private void ViewOnViewDeactivated(object sender, EventArgs eventArgs)
        {
            this.Deactivate();
        }

        /// <summary>
        /// The view on view activated.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="eventArgs">The event args.</param>
        private void ViewOnViewActivated(object sender, EventArgs eventArgs)
        {
            Log.Debug("Calling Activate from ViewOnViewActivated");
            this.Activate();
        }

        /// <summary>
        /// The current list on collection changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="notifyCollectionChangedEventArgs">The notify collection changed event args.</param>
        private void CurrentListOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            if (sender != null)
            {
                switch (notifyCollectionChangedEventArgs.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        foreach (var item in notifyCollectionChangedEventArgs.NewItems)
                        {
                            Log.Debug("NotifyCollectionChanged: Message added " + ((LoggedEvent)item).Message);

                            // Additions can come from another thread, so they are marshalled to
                            // the view thread through Invoke.
                            this.View.Invoke(() =>
                                {
                                    this.View.Model.Messages.Add(item);
                                });
                        }
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        foreach (var item in notifyCollectionChangedEventArgs.OldItems)
                        {
                            this.View.Model.Messages.Remove((LoggedEvent)item);
                        }
                        break;
                    case NotifyCollectionChangedAction.Reset:
                        this.View.Model.Messages.Clear();
                        break;
                    case NotifyCollectionChangedAction.Replace:
                        // Replace and move actions leave the displayed messages unchanged.
                        break;
                    case NotifyCollectionChangedAction.Move:
                        break;
                    default:
                        // Any action outside the known set throws.
                        throw new ArgumentOutOfRangeException();
                }

                this.View.RefreshMessages();
            }
        }
    }
}
