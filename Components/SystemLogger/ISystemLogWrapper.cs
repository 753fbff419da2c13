namespace SystemLogger
{
    /// <summary>
    /// The program's logger, one method per level.
    /// </summary>
    public interface ISystemLogWrapper
    {
        void Trace(string message);
        void Debug(string message);
        void Info(string message);
        void Warn(string message);
        void Error(string message);
        void Log(LogLevel level, string message);
    }
}
