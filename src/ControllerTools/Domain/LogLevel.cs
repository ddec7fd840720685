/*
 * Five severity levels numbered 0 through 4, Debug lowest, Fatal highest.
 */
namespace ControllerTools.Domain
{
    public enum LogLevel
    {
        Debug = 0,
        Info = 1,
        Warn = 2,
        Error = 3,
        Fatal = 4,
    }
}
