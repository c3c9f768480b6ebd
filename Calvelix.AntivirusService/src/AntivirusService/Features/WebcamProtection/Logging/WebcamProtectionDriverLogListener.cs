/*
 * Forwards trace messages from the webcam protection driver's log session into an NLog logger
 * named after this class plus a fixed suffix. The handler is attached in the constructor, before
 * TryStart starts the session with the configured TMF directory, so it is in place from the moment
 * the session begins. A start failure is logged and not rethrown.
 */
using System;
using NLog;
using TelleRen.DeviceCommunication.Webcam.Logging;
using TelleRen.DeviceCommunication.Webcam.Logging.Models;
using Calvelix.AntivirusService.Features.WebcamProtection.Logging.Options;

namespace Calvelix.AntivirusService.Features.WebcamProtection.Logging
{
	public class WebcamProtectionDriverLogListener : IWebcamProtectionDriverLogListener
	{
		private readonly WebcamProtectionDriverLoggingOptions _options;
		private readonly ITraceLogSession _logSession;
		private static readonly ILogger _logger = LogManager.GetLogger(typeof(WebcamProtectionDriverLogListener).FullName + ".WebcamProtectionDriverLogger");

		public WebcamProtectionDriverLogListener(WebcamProtectionDriverLoggingOptions options, ITraceLogSession logSession)
		{
			_options = options;
			_logSession = logSession;
			_logSession.LogMessageReceived += OnMessageReceived;
		}

		public void TryStart()
		{
			try
			{
				_logSession.Start(_options.TmfFilesDirectory);
			}
			catch (Exception ex)
			{
				_logger.Error(ex, "Failed to start driver logging");
			}
		}

		/// <summary>
		/// Each message keeps the driver's own level and is prefixed with its timestamp in
		/// round-trip "O" format.
		/// </summary>
		private static void OnMessageReceived(LogMessage message) =>
			_logger.Log(message.Level, $"{message.TimeStamp:O} {message.FormattedMessage}");
	}
}
