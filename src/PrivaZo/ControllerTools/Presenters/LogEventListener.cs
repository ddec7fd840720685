namespace PrivaZo.ControllerTools.Presenters
{
    using System;

    using PrivaZo.ControllerTools.Common.Configuration;
    using PrivaZo.ControllerTools.Common.Device;
    using PrivaZo.ControllerTools.Common.Parameters;
    using PrivaZo.ControllerTools.Communication;
    using PrivaZo.ControllerTools.DataLogging;
    using PrivaZo.ControllerTools.Models;
    using PrivaZo.ControllerTools.Services;
    using PrivaZo.ControllerTools.Views;

    using NLog;

    using WinFormsMvp;

    /// <summary>
    /// An observer of logged events; any notification it receives throws NotSupportedException.
    /// </summary>
    class LogEventListener : IObserver<LoggedEvent>
    {
        /// <summary>
        /// The subscribe.
        /// </summary>
        /// <param name="trackable">The trackable.</param>
        public void Subscribe(IObservable<LoggedEvent> trackable)
        {
            // The subscription result is discarded, so this listener cannot later unsubscribe
            // itself.
            trackable.Subscribe(this);
        }

        /// <summary>
        /// The on completed.
        /// </summary>
        /// <exception cref="NotSupportedException">Thrown because this can not be measured as being complete</exception>
        public void OnCompleted()
        {
            // Completion is never expected from this source, so a call to it throws.
            throw new NotSupportedException();
        }

        /// <summary>
        /// The on next.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <exception cref="NotSupportedException">Thrown because this can not be measured as being complete</exception>
        public void OnNext(LoggedEvent value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The on error.
        /// </summary>
        /// <param name="error">The error.</param>
        /// <exception cref="NotSupportedException">Thrown because this can not be measured as being complete</exception>
        public void OnError(Exception error)
        {
            throw new NotSupportedException();
        }
    }
}
