/*
 * Lists log severity levels in ascending order from Debug to Fatal, and defines a message that
 * pairs a level with its text.
 */
namespace PrivaZo.ControllerTools.Domain
{
    public enum LogLevel
    {
        Debug,
        Info,
        Warn,
        Error,
        Fatal
    }

    public class Message
    {
        public LogLevel LogLevel { get; set; }
        public string Text { get; set; }
    }
}
