using System;

namespace PrivaZo.ControllerTools.Common
{
    /// <summary>
    /// Defines the behavior of a class that provides a simple asynchronous execution model that can be used to perform repeated tasks.
    /// </summary>
    public interface IExecutionModel
    {
        /// <summary>
        /// Gets or sets a function that should be invoked after (or while) the model is running.  True should be returned if the function was successful, or false on error.
        /// </summary>
        Func<bool> Target { get; set; }

        /// <summary>
        /// Gets or sets a function that should be invoked after (or while) the model is running.  True should be returned if the function was successful, or false on error.
        /// </summary>
        Func<bool> StopTarget { get; set; }

        /// <summary>
        /// Begins the execution model.  If it is already running then no action is taken.
        /// </summary>
        void Start();

        /// <summary>
        /// Ends the execution model.  If it is not running then no action is taken.
        /// </summary>
        void Stop();
    }
}
