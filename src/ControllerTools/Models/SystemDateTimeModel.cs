/*
 * Holds the state of reading and setting a device's date and time: a status, the time read from
 * the device, and the time to write. Only StatusMessage raises PropertyChanged, so bound views are
 * not told when Status, DeviceTime or TimeToSet change.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using ControllerTools.Annotations;

namespace ControllerTools.Models
{
    public class SystemDateTimeModel : INotifyPropertyChanged
    {
        public DeviceDateTimeStatus Status { get; set; }
        public DateTime? DeviceTime { get; set; }
        public DateTime? TimeToSet { get; set; }

        String statusMessage = null;
        public string StatusMessage
        {
            get
            {
                return statusMessage;
            }
            set
            {
                statusMessage = value;
                OnPropertyChanged("StatusMessage");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the delegate to a local first means that a handler removed between the null
            // check and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }


        public enum DeviceDateTimeStatus
        {
            Updating,
            Unknown,
            NoDeviceAvailable,           
            Error,       
            Completed
        }
    }
}
