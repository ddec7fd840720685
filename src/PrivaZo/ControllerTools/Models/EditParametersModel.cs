using System;
using System.Collections.Generic;
using System.Drawing;
using PrivaZo.ControllerTools.Common.Parameters;
using PrivaZo.ControllerTools.Domain;

namespace PrivaZo.ControllerTools.Models
{
    public delegate void StatusMessageChangedEventHandler(object sender, StatusMessageChangedEventArgs e);

    /// <summary>
    /// Backing state for the parameter editor: the parameter tree, the known instances, the user's
    /// selection and the validation messages.
    /// </summary>
    public class EditParametersModel
    {
        public EditParametersModel()
        {
            this.ActiveParameters = new List<ControllerParameter>();
            // Made here with private setters, so a view can bind to these once and keep the same
            // instances.
            this.ValidationMessages = new Dictionary<ControllerParameter, string>();
        }

        /// <summary>
        /// Loaded from the parameter file. The order of the list is the order in which the
        /// parameters appear in the parameter file.
        /// </summary>
        public IList<ParameterCategory> Parameters { get; set; }

        /// <summary>
        /// Currently all known parameter instances (local and device)
        /// </summary>
        public IDictionary<ControllerParameterDescriptor, ControllerParameter> ParameterInstances { get; set; }

        /// <summary>
        /// Updated when a validation fails.
        /// </summary>
        public IDictionary<ControllerParameter, string> ValidationMessages { get; private set; }

        /// <summary>
        /// List that contains all parameters and revisions selected for setting or reading.
        /// </summary>
        public List<ControllerParameter> ActiveParameters { get; private set; }

        /// <summary>
        /// Copies the handler before calling it is not done here, so a subscriber removed on
        /// another thread between the check and the call can still leave this path racing.
        /// </summary>
        public void UpdateStatusMessage(string message, KnownColor color = KnownColor.Black)
        {
            if (StatusMessageChanged != null)
            {
                StatusMessageChanged(this, new StatusMessageChangedEventArgs(message, color));
            }
        }

        public event StatusMessageChangedEventHandler StatusMessageChanged;
    }

    public class StatusMessageChangedEventArgs : EventArgs
    {
        public string Message { get; private set; }
        public KnownColor Color { get; private set; }

        public StatusMessageChangedEventArgs(string message, KnownColor color)
        {
            Message = message;
            Color = color;
        }
    }
}
