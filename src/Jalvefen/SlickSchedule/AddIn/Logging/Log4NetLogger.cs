/*
 * Adapts a log4net logger to the app's ILogger and passes each message through at the same level.
 * Log4NetLoggingService.GetLogger builds these with itself and a named log4net logger, and a null
 * for either throws.
 */
using Jalvefen.SlickSchedule.Common.Logging;
using log4net;
using System;

namespace Jalvefen.SlickSchedule.AddIn.Logging
{
    //http://logging.apache.org/log4net/release/sdk/html/index.html
    public class Log4NetLogger : ILogger
    {
        private ILoggingService loggingService;
        private ILog log4netLogger;
        /// <summary>
        /// Gives callers the service that created this logger.
        /// </summary>
        public ILoggingService LoggingService => loggingService;

        public void Debug(string message)
        {
            log4netLogger.Debug(message);
        }

        public void Error(string message)
        {
            log4netLogger.Error(message);
        }

        public void Error(Exception ex, string message)
        {
            // log4net takes the message before the exception, so the argument order flips here.
            log4netLogger.Error(message, ex);
        }

        public void Info(string message)
        {
            log4netLogger.Info(message);
        }

        public Log4NetLogger(ILoggingService loggingService, ILog log4NetLog)
        {
            if (loggingService == null) throw new ArgumentNullException("loggingService");
            if (log4NetLog == null) throw new ArgumentNullException("log4NetLog");

            this.loggingService = loggingService;
            this.log4netLogger = log4NetLog;
        }
    }
}
