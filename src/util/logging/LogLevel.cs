namespace com.daltenor.util.logging;

/**
 * The verbosity levels for log messages.
 */
public enum LogLevel {
    /// <summary>
    /// Declared from least to most severe, so TRACE is 0 and FATAL is 5.
    /// </summary>
    TRACE,
    DEBUG,
    INFO,
    WARN,
    ERROR,
    FATAL
}
