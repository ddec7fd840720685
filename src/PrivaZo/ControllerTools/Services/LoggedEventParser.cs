/*
 * Turns a raw device log line into a LoggedEvent by splitting at the first colon and matching the
 * text before it against fixed, case-sensitive level prefixes.
 */
using PrivaZo.ControllerTools.Common.Device;
using PrivaZo.ControllerTools.Models;

namespace PrivaZo.ControllerTools.Services
{
    public static class LoggedEventParser
    {
        private const string ErrorPrefix = "ERROR";
        private const string EmergencyPrefix = "EMERG";
        private const string WarningPrefix = "WARN";
        private const string InfoPrefix = "INFO";
        private const string CriticalPrefix = "CRIT";
        private const string AlertPrefix = "ALERT";
        private const string NoticePrefix = "NOTICE";
        private const char Separator = ':';

        /// <summary>
        /// Examples: "WARN: low battery" gives Warning and "low battery". "ERROR:a:b" gives Error
        /// and "a:b", because the split stops at two parts. "WARN : x" gives None and "x", since
        /// "WARN " with its trailing space matches no prefix. "hello" gives None and "hello". Null
        /// input returns null.
        /// </summary>
        public static LoggedEvent Parse(string input)
        {
            if (input != null)
            {
                var splitMessage = input.Split(new char[] { Separator }, 2);
                // Stays None when the prefix is unknown, but the text after the colon is still
                // used as the message.
                var level = EventLogLevel.None;
                string message;
                if (splitMessage.Length > 0)
                {
                    switch (splitMessage[0])
                    {
                        case ErrorPrefix:
                            level = EventLogLevel.Error;
                            break;
                        case AlertPrefix:
                            level = EventLogLevel.Alert;
                            break;
                        case CriticalPrefix:
                            level = EventLogLevel.Critical;
                            break;
                        case EmergencyPrefix:
                            level = EventLogLevel.Emergency;
                            break;
                        case WarningPrefix:
                            level = EventLogLevel.Warning;
                            break;
                        case NoticePrefix:
                            level = EventLogLevel.Notice;
                            break;
                        case InfoPrefix:
                            level = EventLogLevel.Info;
                            break;
                    }
                    if (splitMessage.Length > 1)
                    {
                        message = splitMessage[1].Trim();
                    }
                    else
                    {
                        // With no colon, the whole trimmed input becomes the message.
                        message = splitMessage[0].Trim();
                    }
                }
                else
                {
                    message = input;
                }

                return new LoggedEvent
                {
                    Level = level,
                    Message = message
                };
            }
            return null;
        }
    }
}
