/*
 * Drives a date/time view for a connected controller. On load it builds a fresh model, takes the
 * "ActiveConnection" item from shared application state, and reads the device clock through a
 * ControllerDateTimeService that it keeps for later writes. The button events refresh the device
 * time, copy the PC clock into the value to send, or write that value back, and each one redraws
 * the view. StatusMessage changes on the model are relayed to the main status bar over the message
 * bus. The load handler must run before the click handlers, because they dereference View.Model
 * and the set handler uses the service created there.
 */
using System;
using System.ComponentModel;
using WinFormsMvp;
using WinFormsMvp.Binder;
using PrivaZo.ControllerTools.Common.Device;
using PrivaZo.ControllerTools.Common.Parameters;
using PrivaZo.ControllerTools.Communication;
using PrivaZo.ControllerTools.Presenters;
using PrivaZo.ControllerTools.Views;
using PrivaZo.ControllerTools.Models;

namespace PrivaZo.ControllerTools.Presenters
{
    public class DateTimePresenter : Presenter<IDateTimeView>, IMainPartPresenter
    {
        private IParameterStoreService parameterStoreService;
        /// <summary>
        /// Created only in ViewOnLoad when a connection was found; it stays null otherwise, and the
        /// set handler treats null as "no device available".
        /// </summary>
        private ControllerDateTimeService dateTimeService;
        /// <summary>
        /// Cached across loads: once it is non-null, later loads reuse it without looking at
        /// application state again.
        /// </summary>
        private IDeviceConnection currentDeviceConnection;

        public DateTimePresenter(IDateTimeView view, IParameterStoreService parameterStoreService) : base(view)
        {
            View.Load += ViewOnLoad;

            View.RetrieveDateTimeClicked += View_RetrieveDateTimeClicked;
            View.UseSystemTimeClicked += View_UseSystemTimeClicked;
            View.SetDateTimeClicked += View_SetDateTimeClicked;

            this.parameterStoreService = parameterStoreService;
        }

        /// <summary>
        /// Attached in ViewOnLoad to each new model. Only StatusMessage changes are forwarded, and
        /// all other property changes are ignored.
        /// </summary>
        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "StatusMessage")
            {
                PresenterBinder.MessageBus.Send(new MainViewPresenter.UpdateStatusBarMessage(this, View.Model.StatusMessage),MessageTokens.UpdateStatusBar);
            }
        }

        /// <summary>
        /// Activation only redraws from the current model and does not read the device again.
        /// </summary>
        public void Activate()
        {
            View.UpdateView();
        }

        public void Deactivate()
        {
            
        }

        private void View_SetDateTimeClicked(object sender, EventArgs e)
        {
            DateTime? timeToSet = View.Model.TimeToSet;
            // A null TimeToSet means the view holds no usable time, so the invalid-time message is
            // shown and the device is never contacted.
            if (timeToSet.HasValue)
            {
                View.DisableEditing();

                if (dateTimeService == null)
                {
                    View.Model.Status = SystemDateTimeModel.DeviceDateTimeStatus.NoDeviceAvailable;
                    View.UpdateView();
                }
                else if (!dateTimeService.SetDateTime(timeToSet.Value))
                {
                    // The failure code comes from the same service instance whose SetDateTime call
                    // just returned false.
                    View.ShowSetFailed(dateTimeService.ResultCode);
                }
                else
                {
                    View.ShowSetCompleted();
                }

                // Reached after all three outcomes of the set attempt, so editing is restored
                // whether the write succeeded, failed or had no device.
                View.EnableEditing();
            }
            else
            {
                View.ShowInvalidTime();
            }
        }

        private void View_UseSystemTimeClicked(object sender, EventArgs e)
        {
            // Uses the local clock and only changes the model; nothing goes to the device until
            // the set button is used.
            View.Model.TimeToSet = DateTime.Now;
            View.UpdateView();
        }

        private void View_RetrieveDateTimeClicked(object sender, EventArgs e)
        {
            // Cleared first so the previous device time is not shown while the new read is
            // pending.
            View.Model.DeviceTime = null;
            View.DisableEditing();

            View.Model.Status = SystemDateTimeModel.DeviceDateTimeStatus.Updating;

            // If no active connection exists, the status stays Updating after this handler.
            if (PresenterBinder.ApplicationState.HasItem("ActiveConnection"))
            {
                IDeviceConnection activeConnection = PresenterBinder.ApplicationState.GetItem<IDeviceConnection>("ActiveConnection");
                if (activeConnection != null)
                {
                    // Builds a throwaway service from the current ActiveConnection instead of
                    // reusing dateTimeService, so this handler never replaces the service used for
                    // writes.
                    ControllerDateTimeService service = new ControllerDateTimeService(activeConnection);
                    DateTime? dateTime = service.ReadDateTime();
                    // Completed is set even when ReadDateTime returns null, which leaves
                    // DeviceTime empty.
                    View.Model.Status = SystemDateTimeModel.DeviceDateTimeStatus.Completed;
                    View.Model.DeviceTime = dateTime;
                }
            }

            View.EnableEditing();
            View.UpdateView();
        }

        private void ViewOnLoad(object sender, EventArgs eventArgs)
        {
            View.Model = new SystemDateTimeModel {
                Status = SystemDateTimeModel.DeviceDateTimeStatus.Updating,
                TimeToSet = DateTime.Now,
                DeviceTime = null
            };

            View.Model.PropertyChanged += Model_PropertyChanged;

            // Becomes true only when a non-null connection is cached or was just found in
            // application state.
            bool allowAttemptRead = false;

            if (currentDeviceConnection == null)
            { 
                if (PresenterBinder.ApplicationState.HasItem("ActiveConnection"))
                    {
                        currentDeviceConnection = PresenterBinder.ApplicationState.GetItem<IDeviceConnection>("ActiveConnection");
                        if (currentDeviceConnection != null)
                        {
                            allowAttemptRead = true;
                        }
                    }
            }
            else
            {
                allowAttemptRead = true;
            }

            if (!allowAttemptRead)
            {
                View.Model.Status = SystemDateTimeModel.DeviceDateTimeStatus.NoDeviceAvailable;
            }

            // Pushes either NoDeviceAvailable or Updating to the view before the device read
            // starts.
            View.UpdateView();

            if (allowAttemptRead)
            {
                dateTimeService = new ControllerDateTimeService(currentDeviceConnection);

                DateTime? dateTime = dateTimeService.ReadDateTime();
                // Both branches report Completed; a null read leaves the device time blank instead
                // of signalling an error status.
                if (dateTime != null)
                {
                    View.Model.Status = SystemDateTimeModel.DeviceDateTimeStatus.Completed;
                    View.Model.DeviceTime = dateTime;                    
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
}
