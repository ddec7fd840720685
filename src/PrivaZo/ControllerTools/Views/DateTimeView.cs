/*
 * A user control that shows a controller's current clock and lets the user pick a new time, tied
 * to DateTimePresenter and SystemDateTimeModel through the PresenterBinding attribute. Clicks on
 * the two buttons are passed on as SetDateTimeClicked and UseSystemTimeClicked, while every picker
 * change is written straight into Model.TimeToSet. UpdateView reads Model.Status to choose the
 * text box message and whether the controls are enabled. It then syncs the picker from TimeToSet,
 * falling back to the local clock. The outcome of a set attempt comes back through ShowSetFailed,
 * ShowSetCompleted or ShowInvalidTime.
 */
#region Using Directives

using PrivaZo.ControllerTools.Models;
using PrivaZo.ControllerTools.Presenters;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using WinFormsMvp;
using WinFormsMvp.Forms;

#endregion // Using Directives

namespace PrivaZo.ControllerTools.Views
{
    [PresenterBinding(typeof(DateTimePresenter))]
    public partial class DateTimeView : DateTimeViewSlice, IDateTimeView
    {
        #region Constructors

        public DateTimeView()
        {
            InitializeComponent();
        }

        #endregion // Constructors

        #region IDateTimeView Members

        /// <summary>
        /// Raised with EventArgs.Empty by setButton_Click, only when a handler is attached.
        /// </summary>
        public event EventHandler SetDateTimeClicked;

        /// <summary>
        /// Both accessors ignore the handler, so subscribing has no effect and this class never
        /// raises the event.
        /// </summary>
        public event EventHandler RetrieveDateTimeClicked
        {
            add { }
            remove { }
        }

        public event EventHandler UseSystemTimeClicked;

        /// <summary>
        /// Leaves the text box's ReadOnly setting unchanged, unlike DisableControls.
        /// </summary>
        public void DisableEditing()
        {
            controllerDateTimePicker.Enabled = false;
            setButton.Enabled = false;
            useSystemTimeButton.Enabled = false;
        }

        /// <summary>
        /// Keeps the current-time text box read-only, unlike EnableControls, which clears that
        /// flag.
        /// </summary>
        public void EnableEditing()
        {
            currentTimeTextBox.ReadOnly = true;
            controllerDateTimePicker.Enabled = true;
            setButton.Enabled = true;
            useSystemTimeButton.Enabled = true;
        }

        public void UpdateView()
        {
            // Unknown changes only the text and leaves the controls as they were; Updating,
            // NoDeviceAvailable and Error disable them; Completed enables them.
            switch (Model.Status)
            {
                case SystemDateTimeModel.DeviceDateTimeStatus.Updating:
                {
                    currentTimeTextBox.Text = "Updating...";

                    DisableControls();
                }
                break;

                case SystemDateTimeModel.DeviceDateTimeStatus.Unknown:
                {
                    currentTimeTextBox.Text = "?";
                }
                break;

                case SystemDateTimeModel.DeviceDateTimeStatus.NoDeviceAvailable:
                {
                    currentTimeTextBox.Text = "No active controller";

                    DisableControls();
                }
                break;

                case SystemDateTimeModel.DeviceDateTimeStatus.Error:
                {
                    currentTimeTextBox.Text = "Error retrieving";

                    DisableControls();
                }
                break;

                case SystemDateTimeModel.DeviceDateTimeStatus.Completed:
                {
                    // A Completed status with no DeviceTime shows an empty box but still enables
                    // the controls.
                    if (Model.DeviceTime.HasValue)
                        currentTimeTextBox.Text = Model.DeviceTime.Value.ToString("dd MMM yyyy HH:mm:ss");
                    else
                        currentTimeTextBox.Text = string.Empty;

                    EnableControls();
                }
                break;

                default:
                    // Any status value not listed above ends the update with an exception, before
                    // the picker is synced.
                    throw new ArgumentOutOfRangeException();
            }

            // Setting Value to something different from the current value raises ValueChanged,
            // which stores it back into Model.TimeToSet, so a null TimeToSet becomes the current
            // local time.
            if (!Model.TimeToSet.HasValue)
                controllerDateTimePicker.Value = DateTime.Now;
            else
                controllerDateTimePicker.Value = Model.TimeToSet.Value;
        }

        /// <summary>
        /// A code of 5, for example, gives "(result=5)" in the message; null falls back to "reason
        /// unknown".
        /// </summary>
        public void ShowSetFailed(Byte? resultCode)
        {
            if (resultCode.HasValue)
            {
                MessageBox.Show(string.Format("Attempt to change the controller date/time failed (result={0}).", resultCode.Value), "Date/Time Result",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                MessageBox.Show("Attempt to change the controller date/time failed (reason unknown).", "Date/Time Result",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public void ShowSetCompleted()
        {
            // Success is reported through the model's StatusMessage, not with a dialog box.
            Model.StatusMessage = "Controller time successfully set";
        }

        public void ShowInvalidTime()
        {
            MessageBox.Show("A valid date/time is required to set the controller RTC. Operation aborted.", "Date/Time Result",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);

            // Returns focus to the picker so the user can correct the value right away.
            controllerDateTimePicker.Focus();
        }

        #endregion // IDateTimeView Members

        #region Implementation

        private void DisableControls()
        {
            currentTimeTextBox.ReadOnly = true;
            controllerDateTimePicker.Enabled = false;
            setButton.Enabled = false;
            useSystemTimeButton.Enabled = false;
        }

        private void EnableControls()
        {
            controllerDateTimePicker.Enabled = true;
            currentTimeTextBox.ReadOnly = false;
            setButton.Enabled = true;
            useSystemTimeButton.Enabled = true;
        }

        #endregion // Implementation

        #region Event Handlers

        private void useSystemTimeButton_Click(object sender, EventArgs e)
        {
            if (UseSystemTimeClicked != null)
                UseSystemTimeClicked(this, EventArgs.Empty);
        }

        private void setButton_Click(object sender, EventArgs e)
        {
            if (SetDateTimeClicked != null)
                SetDateTimeClicked(this, EventArgs.Empty);
        }

        private void controllerDateTimePicker_ValueChanged(object sender, EventArgs e)
        {
            // Runs for user edits and for the assignments in UpdateView alike.
            Model.TimeToSet = controllerDateTimePicker.Value;
        }

        #endregion // Event Handlers
    }

    /// <summary>
    /// Supplies the model type argument so DateTimeView derives from a non-generic base class.
    /// </summary>
    public class DateTimeViewSlice : MvpUserControl<SystemDateTimeModel>
    {
    }
}
