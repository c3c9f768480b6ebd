/*
 * Builds the process-wide NLog configuration once. OpenVpn* loggers write to their own file at
 * Info and above. All other loggers write to the service file at Info when the environment reports
 * release, and at Trace otherwise. Both sets also write to a coloured console, and loggers
 * matching *.RepeatedFilter get a filter that suppresses duplicates.
 */
using NLog;
using NLog.Config;
using NLog.Filters;
using NLog.Targets;
using NLog.Targets.Wrappers;
using System;
using Calvelix.Utilities.Environments;
using Calvelix.Utilities.Logging;

namespace Calvelix.Service.Logging
{
	public static class Log
	{
		private static bool _isConfigured;

		public static void Configure(IEnvironmentNameProvider environmentNameProvider)
		{
			// Later calls return early, so the first configuration stays in force.
			if (_isConfigured)
			{
				return;
			}

			var config = new LoggingConfiguration();

			var logFile = CreateFileTarget(LogPaths.ServiceLogFullPath);
			var openVpnLogFile = CreateFileTarget(LogPaths.OpenVpnLogFullPath);
			var openVpnLogWrapper = new AsyncTargetWrapper("openVpnLog", openVpnLogFile);
			var serviceLogWrapper = new AsyncTargetWrapper("serviceLog", logFile);
			var consoleTarget = new ColoredConsoleTarget();
			var minLogLevel = environmentNameProvider.IsRelease ? LogLevel.Info : LogLevel.Trace;

			config.AddNamedLoggerRules("OpenVpn*", openVpnLogWrapper, consoleTarget, LogLevel.Info, environmentNameProvider);
			config.AddNamedLoggerRules("*.RepeatedFilter", serviceLogWrapper, consoleTarget, minLogLevel, environmentNameProvider, CreateRepeatedFilter());
			// The catch-all rule is added after the specific ones, and NLog evaluates rules in the
			// order they were added.
			config.AddNamedLoggerRules("*", serviceLogWrapper, consoleTarget, minLogLevel, environmentNameProvider);

			LogManager.Configuration = config;

			_isConfigured = true;
		}

		private static FileTarget CreateFileTarget(string file)
		{
			// 1024 * 1024 bytes, so a file is archived once it passes 1 MB; with 3 archives kept,
			// each log stays at roughly 4 MB on disk.
			const long fileMaxSizeMb = 1024 * 1024; // 1MB
			const int maxArchivedFilesCount = 3;

			return new FileTarget
			{
				FileName = file,
				Layout = "${longdate}|${uppercase:${level}}|${logger}|${message}|${exception:format=tostring}",
				ArchiveAboveSize = fileMaxSizeMb,
				ArchiveNumbering = ArchiveNumberingMode.DateAndSequence,
				MaxArchiveFiles = maxArchivedFilesCount,
			};
		}

		private static WhenRepeatedFilter CreateRepeatedFilter()
		{
			// The first occurrence of a logger-and-message pair is written, and identical ones
			// within 30 seconds are dropped. The drop count is appended as " (Count: n)" to the
			// next copy that gets through. At most 1000 distinct pairs are tracked.
			return new WhenRepeatedFilter
			{
				Layout = "${logger}|${message}",
				IncludeFirst = false,
				Action = FilterResult.Ignore,
				FilterCountMessageAppendFormat = " (Count: {0})",
				MaxFilterCacheSize = 1000,
				TimeoutSeconds = 30,
			};
		}
	}
}
