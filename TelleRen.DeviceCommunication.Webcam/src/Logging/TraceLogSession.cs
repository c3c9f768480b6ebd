/*
 * Turns events from a WPP trace provider into LogMessage objects. Start opens a real-time ETW
 * session with the TraceEvent library and hands its source to a WppTraceEventParser, which formats
 * events using TMF files from the given directory. The source is pumped on a long-running task,
 * and each parsed event raises LogMessageReceived on that task's thread. Stop ends processing and
 * the session, then disposes. One lock guards every change to the session fields.
 */
using Microsoft.Diagnostics.Tracing;
using Microsoft.Diagnostics.Tracing.Parsers;
using Microsoft.Diagnostics.Tracing.Session;
using NLog;
using TelleRen.DeviceCommunication.Webcam.Logging.Models;
using System;
using System.Threading.Tasks;

namespace TelleRen.DeviceCommunication.Webcam.Logging
{
    public class TraceLogSession : ITraceLogSession
    {
        private static readonly Guid SessionGuid = Guid.Parse("b008eaa5-e4f8-4022-9ddc-9861d72bf91c");

        private const string SessionName = "TelleRen.WebcamProtection.DriverTrace";

        /// <summary>
        /// Stop calls Dispose while holding this lock; lock is reentrant on the same thread, so
        /// this does not deadlock.
        /// </summary>
        private readonly object _lock = new object();

        private TraceEventSession? _session;
        private ETWTraceEventSource? _source;
        private WppTraceEventParser? _derivedWppParser;

        public event Action<LogMessage>? LogMessageReceived;

        private void OnWppParserAll(TraceEvent traceEvent)
        {
            LogMessageReceived?.Invoke(new LogMessage(ConvertLvl(traceEvent.Level), traceEvent.TimeStamp, traceEvent.FormattedMessage));
        }

        /// <summary>
        /// Opens a real-time session on the driver's WPP provider and reads it on a background
        /// thread; a session left under the same name is replaced. A second Start while the
        /// session is active does nothing.
        /// </summary>
        public void Start(string tmfFilesDirectory)
        {
            lock (_lock)
            {
                if (_session?.IsActive == true)
                {
                    return;
                }

                _session = new TraceEventSession(SessionName);
                _session.EnableProvider(SessionGuid, TraceEventLevel.Verbose);
                _source = _session.Source;
                _derivedWppParser = new WppTraceEventParser(_source, tmfFilesDirectory);
                _derivedWppParser.All += OnWppParserAll;

                // Captured in a local so the task keeps pumping this source even if the field is
                // later replaced.
                var source = _source;
                // Process blocks until processing stops, which is why it runs on a long-running
                // task rather than a pool thread.
                Task.Factory.StartNew(() => source.Process(), TaskCreationOptions.LongRunning);
            }
        }

        public void Stop()
        {
            lock (_lock)
            {
                _source?.StopProcessing();
                _session?.Stop();
                Dispose();
            }
        }

        public void Dispose()
        {
            lock (_lock)
            {
                if (_derivedWppParser != null)
                {
                    _derivedWppParser.All -= OnWppParserAll;
                }


                _session?.Dispose();
                _source?.Dispose();
            }
        }

        private static LogLevel ConvertLvl(TraceEventLevel traceEventLevel)
        {
            // Unlisted levels, such as Always, fall back to Info.
            return traceEventLevel switch
            {
                TraceEventLevel.Verbose => LogLevel.Debug,
                TraceEventLevel.Informational => LogLevel.Info,
                TraceEventLevel.Warning => LogLevel.Warn,
                TraceEventLevel.Error => LogLevel.Error,
                TraceEventLevel.Critical => LogLevel.Fatal,
                _ => LogLevel.Info
            };
        }
    }
}
