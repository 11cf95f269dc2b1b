/*
 * Static logging front end over the logger held by NetDataLib's ClientWarningManager, fetched once
 * in the static constructor. Info, Warning and Error overloads route either a format with
 * arguments or an exception with a message to the matching level. Every Error overload also sets
 * Tools.IsError after logging. A failure inside the logger is caught and written to Serilog's self
 * log instead of reaching the caller.
 */
using Lleap.Common.Logger;
using Lleap.Common.Logger.Enums;
using NetDataLib;
using Serilog;
using System;


namespace DaltaRix.Tools
{
    public static class Log
    {
        private static readonly Lleap.Common.Logger.ILogger _logger;

        /// <summary>
        /// Full path of the log file as reported by the logger's configuration.
        /// </summary>
        public static string FilePath
        {
            get
            {
                return _logger.Config.CompleteLoggingFilePath;
            }
        }

        /// <summary>
        /// Runs once before first use of the class; every member then shares this one logger.
        /// </summary>
        static Log()
        {
            _logger = NetDataLib.ClientWarningManager.get().Logger;
        }

        public static void Info(string format)
        {
            // Overloads without arguments pass an empty array so a single call path handles both
            // forms.
            SendToLogger(format, new object[] { }, LoggingLevel.Info);
        }

        public static void Info(string format, params object[] args)
        {
            SendToLogger(format, args, LoggingLevel.Info);
        }

        public static void Info(Exception ex, string message)
        {
            SendExceptionToLogger(message, ex, LoggingLevel.Info);
        }

        public static void Warning(string format)
        {
            SendToLogger(format, new object[] { }, LoggingLevel.Warning);
        }

        public static void Warning(string format, params object[] args)
        {
            SendToLogger(format, args, LoggingLevel.Warning);
        }

        public static void Warning(Exception ex, string message)
        {
            SendExceptionToLogger(message, ex, LoggingLevel.Warning);
        }

        public static void Error(string format)
        {
            SendToLogger(format, new object[] { }, LoggingLevel.Error);
            // Set after the message is sent, so the flag is raised even when the logger itself
            // fails.
            Tools.IsError = true;
        }

        public static void Error(string format, params object[] args)
        {
            SendToLogger(format, args, LoggingLevel.Error);
            Tools.IsError = true;
        }

        public static void Error(Exception ex, string message)
        {
            SendExceptionToLogger(message, ex, LoggingLevel.Error);
            Tools.IsError = true;
        }

        /// <summary>
        /// Maps the level to the logger method of the same meaning; an unlisted level is logged as
        /// Info.
        /// </summary>
        private static void SendToLogger(string format, object[] args, LoggingLevel level)
        {
            try
            {
                switch (level)
                {
                    case LoggingLevel.Debug:
                        _logger.Debug(format, args);
                        break;

                    case LoggingLevel.Warning:
                        _logger.Warn(format, args);
                        break;

                    case LoggingLevel.Info:
                        _logger.Info(format, args);
                        break;

                    case LoggingLevel.Error:
                        _logger.Error(format, args);
                        break;

                    default:
                        _logger.Info(format, args);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Logging failures are swallowed here so callers never see an exception from a log
                // call.
                Serilog.Debugging.SelfLog.WriteLine($"Failed to write to log. Original Message: {format}, Args: {args}. Logger Error: {ex.Message}");
            }
        }

        /// <summary>
        /// Same routing as SendToLogger, with the exception passed alongside the message.
        /// </summary>
        private static void SendExceptionToLogger(string message, Exception exception, LoggingLevel level)
        {
            try
            {
                switch (level)
                {
                    case LoggingLevel.Debug:
                        _logger.Debug(message, exception);
                        break;

                    case LoggingLevel.Warning:
                        _logger.Warn(message, exception);
                        break;

                    case LoggingLevel.Info:
                        _logger.Info(message, exception);
                        break;

                    case LoggingLevel.Error:
                        _logger.Error(message, exception);
                        break;

                    default:
                        // Unlike SendToLogger, an unlisted level with an exception falls back to
                        // Error.
                        _logger.Error(message, exception);
                        break;
                }
            }
            catch (Exception ex)
            {
                Serilog.Debugging.SelfLog.WriteLine($"Failed to write to log. Original Message: {message}. Logger Error: {ex.Message}");
            }
        }
    }
}
