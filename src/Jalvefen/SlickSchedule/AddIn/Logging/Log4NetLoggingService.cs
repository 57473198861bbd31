/*
 * Configures log4net for the whole process when constructed. It makes sure a Logs folder exists
 * under the user's home folder, sets up a size-rolling file appender on the root logger and writes
 * a startup banner of machine and build facts. GetLogger returns named wrappers that all write
 * through that appender. Dispose shuts log4net down for every logger at once.
 */
using Jalvefen.SlickSchedule.Common.Logging;
using Jalvefen.SlickSchedule.Common.Platform;
using Jalvefen.SlickSchedule.Common.Runtime;
using Jalvefen.SlickSchedule.Common.User;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Filter;
using log4net.Layout;
using System;
using System.IO;
using ILogger = Jalvefen.SlickSchedule.Common.Logging.ILogger;

namespace Jalvefen.SlickSchedule.AddIn.Logging
{
    // https://logging.apache.org/log4net/release/config-examples.html
    // http://logging.apache.org/log4net/release/config-examples.html
    // http://logging.apache.org/log4net/release/sdk/index.html

    public class Log4NetLoggingService : IDisposable, ILoggingService
    {
        private readonly string logFolder;
        private IRuntimeDetails runtimeDetails;

        public Log4NetLoggingService(IUserProfileService userProfileService, IFileSystem fileSystem, IRuntimeDetails runtimeDetails)
        {
            if (userProfileService == null) throw new ArgumentNullException("userProfileService");
            if (fileSystem == null) throw new ArgumentNullException("fileSystem");
            if (runtimeDetails == null) throw new ArgumentNullException("runtimeDetails");

            logFolder = Path.Combine(userProfileService.HomeFolder, "Logs");

            if (!fileSystem.DirectoryExists(logFolder))
            {
                fileSystem.CreateDirectory(logFolder);
            }

            this.runtimeDetails = runtimeDetails;
            // Initialize must come before LogStartup so the banner reaches the file, and
            // runtimeDetails must be set first because the banner reads it.
            Initialize();
            LogStartup();
        }

        private void Initialize()
        {
            // The file rolls at 10MB and keeps 20 backups, so at most 21 files, about 210MB, exist
            // at once.
            var rollingFileAppender = new RollingFileAppender()
            {
                File = Path.Combine(logFolder, "SlickSchedule-Log.txt"),
                Name = "RollingFileAppender",
                MaximumFileSize = "10MB",
                RollingStyle = RollingFileAppender.RollingMode.Size,
                MaxSizeRollBackups = 20
            };


            // %timestamp is the milliseconds since startup and comes before the wall-clock date.
            // The layout must be activated before the appender uses it.
            var patternLayout = new PatternLayout("%timestamp %date{yyyy-MM-dd HH:mm:ss.fff} [%thread] [%logger] %-5level - %message%newline");
            rollingFileAppender.Layout = patternLayout;
            patternLayout.ActivateOptions();

            // Each filter accepts only its own level and lets every other event fall through to
            // the final DenyAllFilter. A Warn or Fatal event matches none of them and is dropped.
            rollingFileAppender.ClearFilters();
            foreach (var level in new Level[] { Level.Info, Level.Error, Level.Debug })
            {
                var logFilter = new LevelMatchFilter();
                logFilter.LevelToMatch = level;
                logFilter.AcceptOnMatch = true;
                logFilter.ActivateOptions();
                rollingFileAppender.AddFilter(logFilter);
            }

            rollingFileAppender.AddFilter(new DenyAllFilter());

            rollingFileAppender.ActivateOptions();

            // Attaching to the root logger makes every named logger write here, and each further
            // call would add another appender.
            BasicConfigurator.Configure(rollingFileAppender);
        }

        public ILogger GetLogger(string name)
        {
            // log4net returns the same logger for a repeated name; only the wrapper is new on each
            // call.
            var log4netLogger = LogManager.GetLogger(name);
            return new Log4NetLogger(this, log4netLogger);
        }

        private void LogStartup()
        {
            var logger = GetLogger("Log4NetLoggingService");
            logger.Info("=============================================================");
            logger.Info($"Starting  on {runtimeDetails.MachineName}");
            logger.Info($"64-Bit Process: {runtimeDetails.Is64BitProcess}");
            logger.Info($"64-Bit OS: {runtimeDetails.Is64BitOS}");
            logger.Info($"OS Version: {runtimeDetails.OSVersion}");
            logger.Info($"User: {runtimeDetails.User}");
            logger.Info($"Version: {runtimeDetails.Version}");

            logger.Info("=============================================================");
        }

        public void Dispose()
        {
            Dispose(disposing: true);
        }
        protected virtual void Dispose(bool disposing)
        {
            LogManager.Shutdown();
        }
    }
}
