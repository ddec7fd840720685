/*
 * Plain holder pairing a LogLevel severity with its message text.
 */
using ControllerTools.Annotations;

namespace ControllerTools.Domain
{
    public class Message
    {
        public LogLevel LogLevel { get; set; }
        public string Text { get; set; }
    }
}
