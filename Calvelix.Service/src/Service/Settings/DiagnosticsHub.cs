/*
 * Gathers log file locations from the log file manager, sends them with the user's details through
 * DiagnosticsManager, and announces the result on the event aggregator. Subscribers get a
 * DiagnosticsCollectionCompleted event on success and on failure alike. On success it carries the
 * name of the last file sent; after any exception it carries an empty string.
 */
using NLog;
using BrivaRia;
using BrivaRia.Models;
using Calvelix.Infrastructure.Diagnostics.Logging;
using Calvelix.Messaging;
using Calvelix.ServiceContracts.Diagnostics;
using Calvelix.ServiceContracts.Settings;
using Calvelix.Utilities;
using System;
using System.Threading.Tasks;

namespace Calvelix.Service.Settings
{
    public class DiagnosticsHub : IDiagnosticsService
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
        private readonly DiagnosticsManager _diagnosticsManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly IRelease _release;
        private readonly ILogFileManager _logFileManager;

        public DiagnosticsHub(IEventAggregator eventAggregator, IRelease release, ILogFileManager logFileManager)
        {
            _eventAggregator = eventAggregator;
            _release = release;
            _logFileManager = logFileManager;
            _diagnosticsManager = new DiagnosticsManager();
        }

        /// <summary>
        /// The optional arguments default to empty strings and are passed on unchanged: userId and
        /// description to the sender, appDataPath and tempFolder to the log file search.
        /// </summary>
        public async Task CollectDiagnostics(string email, string tag, string userId = "", string description = "", string appDataPath = "", string tempFolder = "")
        {
            try
            {
                var fileSearchInfos = _logFileManager.GetLogFileSearchInfos(appDataPath, tempFolder);
                // The client identifier sent with the report is "CalvelixWindows/" followed by the
                // release version, e.g. "CalvelixWindows/4.2.0" for version 4.2.0.
                var lastSentFileName = await _diagnosticsManager.SendDiagnostics(email, tag, fileSearchInfos, userId, description, "CalvelixWindows/" + _release.GetVersion());
                await _eventAggregator.PublishAsync(new DiagnosticsCollectionCompleted(lastSentFileName));
            }
            catch (Exception e)
            {
                _logger.Error(e, "Failed to collect diagnostics.");
                // Published even after a failure, so anyone waiting for completion is not left
                // hanging; the empty name is how they can tell it failed.
                await _eventAggregator.PublishAsync(new DiagnosticsCollectionCompleted(string.Empty));
            }
        }
    }
}
