// Stand-in for the maker's Lleap.Common.Logger library: the shared logger its programs write their local log
// through. This one hands on to Serilog and writes a local log file.
using System;
using Serilog;

namespace Lleap.Common.Logger
{
    public interface ILogger
    {
        LoggerConfig Config { get; }

        void Debug(string template, params object[] args);
        void Info(string template, params object[] args);
        void Warn(string template, params object[] args);
        void Error(string template, params object[] args);

        void Debug(string message, Exception ex);
        void Info(string message, Exception ex);
        void Warn(string message, Exception ex);
        void Error(string message, Exception ex);
    }

    public class LoggerConfig
    {
        internal LoggerConfig(string completeLoggingFilePath)
        {
            CompleteLoggingFilePath = completeLoggingFilePath;
        }

        public string CompleteLoggingFilePath { get; }
    }

    /// <summary>
    /// Writes to the log file through Serilog. Templates may use positional holes ({0}).
    /// </summary>
    internal class FileLogger : ILogger
    {
        private readonly Serilog.ILogger _log;

        /// <summary>
        /// Never throws: when the file cannot be opened the logger writes nowhere.
        /// </summary>
        internal FileLogger(string filePath)
        {
            Config = new LoggerConfig(filePath);
            try
            {
                _log = new Serilog.LoggerConfiguration().MinimumLevel.Debug().WriteTo.File(filePath).CreateLogger();
            }
            catch (Exception)
            {
                _log = new Serilog.LoggerConfiguration().CreateLogger();
            }
        }

        public LoggerConfig Config { get; }

        public void Debug(string template, params object[] args) => _log.Debug(template, args);
        public void Info(string template, params object[] args) => _log.Information(template, args);
        public void Warn(string template, params object[] args) => _log.Warning(template, args);
        public void Error(string template, params object[] args) => _log.Error(template, args);

        public void Debug(string message, Exception ex) => _log.Debug(ex, message);
        public void Info(string message, Exception ex) => _log.Information(ex, message);
        public void Warn(string message, Exception ex) => _log.Warning(ex, message);
        public void Error(string message, Exception ex) => _log.Error(ex, message);
    }
}

namespace Lleap.Common.Logger.Enums
{
    public enum LoggingLevel
    {
        Debug,
        Info,
        Warning,
        Error
    }
}
