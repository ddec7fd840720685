using ControllerTools.Common.Parameters;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ControllerTools.Models
{
    /// <summary>
    /// Event args for a StatusMessageChanged event which are used to indicated
    /// that a new status message should be displayed in the UI.
    /// </summary>
    public class StatusMessageChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the new status message.
        /// </summary>
        public String Message { get; private set; }

        /// <summary>
        /// Gets the display color that the new status message should be displayed in.
        /// </summary>
        public KnownColor Color { get; private set; }

        /// <summary>
        /// Initializes a new instance of the StatusMessageChangedEventArgs class with the
        /// new status message and color.
        /// </summary>
        /// <param name="message">A status or warning message to be displayed in the UI.</param>
        /// <param name="color">The color to display the new status message in.</param>
        public StatusMessageChangedEventArgs(String message, KnownColor color)
        {
            Message = message;
            Color = color;
        }
    }

    /// <summary>
    /// Represents the method that will handle an event when the model
    /// wants to display a new status message in the UI.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="StatusMessageChangedEventArgs"/> instance containing
    /// the status message and display color.</param>
    public delegate void StatusMessageChangedEventHandler(Object sender, StatusMessageChangedEventArgs e);

    /// <summary>
    /// Backs the parameter edit page: categories to show, the device-specific instances to read and
    /// write, validation messages and the user's current selection.
    /// </summary>
    public class EditParametersModel
    {
        /// <summary>
        /// The parameters in this collection are displayed on the
        /// parameters edit page and selected for reading and writing.
        /// </summary>
        public IList<ParameterCategory> Parameters { get; set; }

        /// <summary>
        /// The parameters in this dictionary indicated the specific parameters
        /// on a specific device which will be used for reading and writing.
        /// </summary>
        public IDictionary<ControllerParameterDescriptor, ControllerParameter> ParameterInstances { get; set; }

        /// <summary>
        /// The validation mesages in this dictionary correspond to validation results
        /// retrieved from the view.
        /// </summary>
        public IDictionary<ControllerParameter, String> ValidationMessages { get; private set; }

        /// <summary>
        /// The parameters in this list are requested by the user via the UI to
        /// be loaded from the device, transmitted to the device, or exported to a file.
        /// </summary>
        public List<ControllerParameter> ActiveParameters { get; private set; }

        /// <summary>
        /// Initializes a new instance of the EditParametersModel class with
        /// empty collections of active parameters and validation messages.
        /// </summary>
        public EditParametersModel()
        {
            // Both collections are created here and have private setters, so they are never null
            // and are only changed in place.
            ActiveParameters = new List<ControllerParameter>();
            ValidationMessages = new Dictionary<ControllerParameter, String>();
        }

        /// <summary>
        /// Event to indicate that a status message within the UI should be updated.
        /// </summary>
        public event StatusMessageChangedEventHandler StatusMessageChanged;

        /// <summary>
        /// Used to indicate that a status message within the UI should change.
        /// </summary>
        /// <param name="message">The new text to display in the status message area.</param>
        /// <param name="color">The opetional display color for the new message.</param>
        public void UpdateStatusMessage(String message, KnownColor color = KnownColor.Black)
        {
            // The null-conditional call means raising this with no subscribers does nothing; the
            // colour defaults to black.
            StatusMessageChanged?.Invoke(this, new StatusMessageChangedEventArgs(message, color));
        }
    }
}
