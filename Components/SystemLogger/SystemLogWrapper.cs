using System;
using System.Diagnostics;

namespace SystemLogger
{
    /// <summary>
    /// Plain logging: each line, with its time and level, goes to the trace listeners (the debugger
    /// output by default).
    /// </summary>
    public class SystemLogWrapper : ISystemLogWrapper
    {
        public void Trace(string message) => Log(LogLevel.Trace, message);
        public void Debug(string message) => Log(LogLevel.Debug, message);
        public void Info(string message) => Log(LogLevel.Info, message);
        public void Warn(string message) => Log(LogLevel.Warn, message);
        public void Error(string message) => Log(LogLevel.Error, message);

        public void Log(LogLevel level, string message)
        {
            System.Diagnostics.Trace.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {level.ToString().ToUpperInvariant()} {message}");
        }
    }
}
