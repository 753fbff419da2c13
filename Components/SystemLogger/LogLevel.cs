namespace SystemLogger
{
    /// <summary>
    /// Severity of a log line. Callers write both the upper case and the mixed case names, so
    /// each upper case name is the same value as its mixed case one.
    /// </summary>
    public enum LogLevel
    {
        Trace,
        Debug,
        Info,
        Warn,
        Error,
        TRACE = Trace,
        DEBUG = Debug,
        INFO = Info,
        WARN = Warn,
        ERROR = Error
    }
}
