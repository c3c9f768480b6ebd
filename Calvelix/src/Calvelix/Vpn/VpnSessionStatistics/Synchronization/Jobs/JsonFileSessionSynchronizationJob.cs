/*
 * Keeps a rolling history of session analytics in a JSON file. Each Execute reads the whole array
 * from FileSyncPath, appends the new stats, drops the oldest entries past the configured limit,
 * and rewrites the file with indentation. Errors are logged and returned as failed Results rather
 * than thrown.
 */
using System;
using System.Threading.Tasks;
using FluentResults;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NLog;
using Calvelix.API.Analytics.Models;
using Calvelix.Utilities;
using Calvelix.Utilities.FileSystem;
using Calvelix.Vpn.VpnSessionStatistics.Options;

namespace Calvelix.Vpn.VpnSessionStatistics.Synchronization.Jobs
{
    public class JsonFileSessionSynchronizationJob : ISessionStatsSynchronizationJob
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        private readonly IFileSystemService _fileSystemService;
        private readonly SessionAnalyticsOptions _options;
        private readonly int _fileSyncSessionsLimit;

        public JsonFileSessionSynchronizationJob(IFileSystemService fileSystemService, SessionAnalyticsOptions options)
        {
            _fileSystemService = fileSystemService;
            _options = options;

            // A negative limit is clamped to 0, and a limit of 0 makes EnsureLimitNotExceeded
            // empty the array on every call.
            _fileSyncSessionsLimit = Math.Max(0, _options.FileSyncSessionsLimit);
        }

        public async Task<Result> Execute<T>(T stats) where T : SessionAnalytics
        {
            try
            {
                // ReadCurrentValues catches its own exceptions and returns a failed Result, so
                // read errors do not reach the catch below. The empty JArray passed here is the
                // default for that case.
                var items = (await ReadCurrentValues()).GetValueOrDefault(new JArray());

                // The stats are serialized with Newtonsoft's default settings into the token that
                // is stored in the file.
                var analyticsToken = JToken.FromObject(stats);

                items.Add(analyticsToken);
                // Trimming happens after the append, so the new entry is kept unless the limit is
                // 0.
                EnsureLimitNotExceeded(items);

                await SaveNewValues(items);
                return Result.Ok();
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Error occured while appending new vpn session stats");
                return Result.Fail(new ExceptionalError(ex));
            }
        }

        private async Task<Result<JArray>> ReadCurrentValues()
        {
            try
            {
                if (!_fileSystemService.FileExists(_options.FileSyncPath))
                {
                    return Result.Ok(new JArray());
                }

                var content = await _fileSystemService.ReadAsync(_options.FileSyncPath);

                // Content that deserializes to null becomes an empty array. JSON that is not an
                // array throws and is reported as a failed read.
                return JsonConvert.DeserializeObject<JArray>(content) ?? new JArray();
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Error occured while reading existing vpn session stats");
                return Result.Fail<JArray>(new ExceptionalError(ex));
            }
        }

        private async Task SaveNewValues(JArray items)
        {
            var str = JsonConvert.SerializeObject(items, Formatting.Indented);
            await _fileSystemService.SaveAsync(_options.FileSyncPath, str);
        }

        private void EnsureLimitNotExceeded(JArray items)
        {
            // New entries are added at the end, so index 0 is the oldest. With a limit of 3 and
            // four items after the append, one RemoveAt(0) drops the oldest and leaves the last
            // three.
            while (items.Count > _fileSyncSessionsLimit)
            {
                items.RemoveAt(0);
            }
        }
    }
}
