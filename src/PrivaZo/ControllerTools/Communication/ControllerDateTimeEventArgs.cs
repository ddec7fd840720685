/*
 * Carries which date/time operation a notification concerns and, where known, the controller's
 * time. Both values are fixed at construction.
 */
using System;

namespace PrivaZo.ControllerTools.Communication
{
    public class ControllerDateTimeEventArgs : EventArgs
    {
        public enum OperationType
        {
            SetDateTime, 
            ReadDateTime
        }

        public OperationType Operation { get; private set; }

        /// <summary>
        /// Nullable because failure notifications pass null here.
        /// </summary>
        public DateTime? ControllerDateTime { get; private set; }

        public ControllerDateTimeEventArgs(OperationType operationType, DateTime? currentControllerTime)
        {
            ControllerDateTime = currentControllerTime;
            Operation = operationType;
        }
    }
}
