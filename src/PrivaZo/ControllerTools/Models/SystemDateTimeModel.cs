/*
 * Holds device date and time state for the date-time view. Only StatusMessage raises
 * PropertyChanged, so bound controls update automatically for that property alone; the other
 * properties change without notifying anyone.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using PrivaZo.ControllerTools.Annotations;

namespace PrivaZo.ControllerTools.Models
{
    public class SystemDateTimeModel : INotifyPropertyChanged
    {
        public enum DeviceDateTimeStatus
        {
            Updating,

            Unknown,

            NoDeviceAvailable,

            Error,

            Completed
        }

        public DeviceDateTimeStatus Status { get; set; }

        public DateTime? DeviceTime { get; set; }

        public DateTime? TimeToSet { get; set; }

        private string statusMessage;
        public string StatusMessage
        {
            get
            {
                return this.statusMessage;
            }
            set
            {
                this.statusMessage = value;
                // No argument is passed, so CallerMemberName fills in "StatusMessage" as the
                // property name.
                this.OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The attribute marks this method as the one that raises property-change notifications.
        /// </summary>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the delegate to a local means a handler that unsubscribes between the null
            // check and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
