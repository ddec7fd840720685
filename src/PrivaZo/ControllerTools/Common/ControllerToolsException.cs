using System;

namespace PrivaZo.ControllerTools.Common
{
    /// <summary>
    /// A custom exception class that allows extra contextual information to be provided about an exception.
    /// </summary>
    public class ControllerToolsException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ControllerToolsException"/> class.
        /// </summary>
        public ControllerToolsException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ControllerToolsException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public ControllerToolsException(string message) : base(message)
        {
        }
    }
}
