/*
 * Lets the user read a controller's clock and write a new time to it. On view load the presenter
 * builds a fresh model, takes the active connection and the device repository from application
 * state, and picks a connection from the repository. It then reads the device time once, creating
 * the service that later writes use. Set writes the model's TimeToSet and then rereads the clock,
 * and Retrieve rereads it through a new service each time. StatusMessage changes on the model are
 * forwarded to the status bar over the message bus.
 */
using System;
using System.ComponentModel;
using ControllerTools.Communication;
using ControllerTools.Common;
using ControllerTools.Common.Parameters;
using ControllerTools.Common.Device;
using ControllerTools.Models;
using ControllerTools.Views;
using WinFormsMvp;
using WinFormsMvp.Attributes;
using WinFormsMvp.Binder;
using Microsoft.Practices.Unity;

namespace ControllerTools.Presenters
{
    [PresenterBinding(typeof(IDateTimeView))]
    public class DateTimePresenter : Presenter<IDateTimeView>, IMainPartPresenter
    {

        /// <summary>
        /// Service responsible for parameter data usage
        /// </summary>
        private IParameterStoreService parameterStoreService;

        /// <summary>
        /// Service used to update controller date time
        /// </summary>
        private ControllerDateTimeService dateTimeService;

        /// <summary>
        /// Device connection. Can be null during program startup
        /// </summary>
        private IDeviceConnection currentDeviceConnection;

        /// <summary>
        /// Device connection repository
        /// </summary>
        private IDeviceRepository deviceRepository;

        /// <summary>
        /// Handlers are attached before the view loads, so ViewOnLoad runs on Load and creates
        /// View.Model. The other handlers read View.Model, so they rely on load having happened
        /// first.
        /// </summary>
        public DateTimePresenter(IDateTimeView view, IParameterStoreService parameterStoreService)
            : base(view)
        {
            View.Load += new EventHandler(ViewOnLoad);
            View.RetrieveDateTimeClicked += new EventHandler(View_RetrieveDateTimeClicked);
            View.UseSystemTimeClicked += new EventHandler(View_UseSystemTimeClicked);
            View.SetDateTimeClicked += new EventHandler(View_SetDateTimeClicked);

            this.parameterStoreService = parameterStoreService;
        }

        #region IMainPartPresenter members

        /// <summary>
        /// Only redraws from the current model; it does not read the device clock again.
        /// </summary>
        public void Activate()
        {
            View.UpdateView();
        }

        public void Deactivate()
        {
        }

        #endregion

        /// <summary>
        /// Only StatusMessage changes are forwarded; every other property change is ignored.
        /// ViewOnLoad subscribes this handler on each new model it creates.
        /// </summary>
        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "StatusMessage")
            {
                PresenterBinder.MessageBus.Send(new MainViewPresenter.UpdateStatusBarMessage(
                    this, View.Model.StatusMessage), MessageTokens.UpdateStatusBar);
            }
        }

        #region Event Handlers

        private void View_SetDateTimeClicked(object sender, EventArgs e)
        {
            DateTime? toSet = View.Model.TimeToSet;

            // Nothing can be written until load has set up the service for a device
            if (dateTimeService == null)
            {
                return;
            }

            if (toSet != null)
            {
                // Disable editing while resynch is in progress
                View.DisableEditing();

                // A false return means the write failed, and the service's ResultCode is passed to
                // the view. Editing is re-enabled in both cases before the clock is reread.
                if (!dateTimeService.SetDateTime(toSet.Value))
                {
                   View.ShowSetFailed(dateTimeService.ResultCode);
                }
                else
                {
                    View.ShowSetCompleted();
                }

                // Reenable view editing
                View.EnableEditing();

                // Get the device time after set according to SPC200294
                // If the set operation fails, this will fetch the current device time
                UpdateDateTime();
            }
            else
            {
                // Reached when the model holds no time to set; nothing is written to the device.
                View.ShowInvalidTime();
            }
        }

        private void View_UseSystemTimeClicked(object sender, EventArgs e)
        {
            // Local machine time only fills the editor; nothing reaches the device until Set is
            // clicked.
            View.Model.TimeToSet = DateTime.Now;
            View.UpdateView();
        }

        private void View_RetrieveDateTimeClicked(object sender, EventArgs e)
        {
            // Clears the shown time and marks the status Updating before the read. The read itself
            // runs only if application state holds a non-null ActiveConnection.
            View.Model.DeviceTime = null;
            View.DisableEditing();
            View.Model.Status = SystemDateTimeModel.DeviceDateTimeStatus.Updating;

            // HasItem is checked first so GetItem is never asked for a key that is absent.
            if (PresenterBinder.ApplicationState.HasItem("ActiveConnection") &&
                PresenterBinder.ApplicationState.GetItem<IDeviceConnection>("ActiveConnection") != null)
            {
                UpdateDateTime();
            }
        }

        #endregion

        private void ViewOnLoad(object sender, EventArgs eventArgs)
        {
            // Each load replaces the previous model, and its status stays Updating until a read
            // completes.
            View.Model = new SystemDateTimeModel()
            {
                Status = SystemDateTimeModel.DeviceDateTimeStatus.Updating,
                TimeToSet = DateTime.Now,
                DeviceTime = null
            };
            View.Model.PropertyChanged += new PropertyChangedEventHandler(Model_PropertyChanged);

            bool hasConnection = false;
            // A connection cached by an earlier load is reused. On the first load it comes from
            // application state and counts only if it is not null.
            if (this.currentDeviceConnection == null)
            {
                //If a device is connected
                if (PresenterBinder.ApplicationState.HasItem("ActiveConnection"))
                {
                    this.currentDeviceConnection = PresenterBinder.ApplicationState.GetItem<IDeviceConnection>("ActiveConnection");

                    if (this.currentDeviceConnection != null)
                    {
                        hasConnection = true;
                    }
                }
            }
            else
            {
                hasConnection = true;
            }

            if (this.deviceRepository == null)
            {
                if (PresenterBinder.ApplicationState.HasItem("ActiveConnectionRepository"))
                {
                    this.deviceRepository = PresenterBinder.ApplicationState.GetItem<IDeviceRepository>("ActiveConnectionRepository");
                }


                // Without a repository the method returns before redrawing, so the status stays
                // Updating.
                if (this.deviceRepository == null)
                {
                    return;
                }
            }

            if (!hasConnection)
            {
                View.Model.Status = SystemDateTimeModel.DeviceDateTimeStatus.NoDeviceAvailable;
            }
            View.UpdateView();

            IDeviceConnection rootDeviceConnection = null;
            // Keeps the last connection whose Address is not 0. For repository addresses 0, 3 and
            // 5 in that order, the connection at 5 is chosen.
            foreach (IDeviceConnection deviceConnection in this.deviceRepository.GetAllConnections())
            {
                if (deviceConnection.Address != 0)
                {
                    rootDeviceConnection = deviceConnection;
                }
            }

            // With no such connection, dateTimeService stays null, so later Set clicks return
            // without writing.
            if (rootDeviceConnection == null)
            {
                return;
            }

            // Replaces the connection taken from application state with the one chosen from the
            // repository.
            this.currentDeviceConnection = rootDeviceConnection;

            // With no connection in application state, the NoDeviceAvailable status remains. No
            // service is created, even when the repository held a usable connection.
            if (hasConnection)
            {
                dateTimeService = new ControllerDateTimeService(this.currentDeviceConnection);

                // Controller time is displayed after it is read the first time
                DateTime? controllerDateTime = dateTimeService.ReadDateTime();

                // Both branches mark the read Completed; a null DeviceTime is what shows that
                // reading failed.
                if (controllerDateTime != null)
                {
                    View.Model.Status = SystemDateTimeModel.DeviceDateTimeStatus.Completed;
                    View.Model.DeviceTime = controllerDateTime;
                }
                else
                {
                    View.Model.Status = SystemDateTimeModel.DeviceDateTimeStatus.Completed;
                    View.Model.DeviceTime = null;
                }
                View.UpdateView();
            }
        }

        /// <summary>
        /// Updates controller date and time in view
        /// </summary>
        private void UpdateDateTime()
        {
            // This local variable hides the field, so each call reads through a new service and
            // leaves the one used by Set unchanged.
            ControllerDateTimeService dateTimeService = new ControllerDateTimeService(this.currentDeviceConnection);

            DateTime? controllerDateTime = dateTimeService.ReadDateTime();

            if (controllerDateTime != null)
            {
                View.Model.Status = SystemDateTimeModel.DeviceDateTimeStatus.Completed;
                View.Model.DeviceTime = controllerDateTime;
            }
            else
            {
                View.Model.Status = SystemDateTimeModel.DeviceDateTimeStatus.Completed;
                View.Model.DeviceTime = null;
            }

            View.UpdateView();
        }

    }
}
