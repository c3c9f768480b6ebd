/*
 * Decides whether a scheduled scan other than the one named in the query already runs at the same
 * hour and minute on exactly the same set of weekdays. Execute loads the stored scans for the
 * query's hour and minute. It keeps those whose parsed days match the query's days as a set, and
 * returns true if any of them has a different Id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TelleRen.Persistence.Repositories;
using Calvelix.AntivirusService.Contracts.Models.Persistence;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Requests;
using Calvelix.AntivirusService.Queries;
using Calvelix.AntivirusService.ScheduledScans.Mappers;

namespace Calvelix.AntivirusService.ScheduledScans.Queries
{
    public class HasOtherScheduledScansAtTimeQueryHandler : IQueryHandler<HasOtherScheduledScanAtTimeQuery, bool>
    {
        private readonly IScheduledScanRepository _scheduledScanRepository;

        public HasOtherScheduledScansAtTimeQueryHandler(IScheduledScanRepository scheduledScanRepository)
        {
            _scheduledScanRepository = scheduledScanRepository;
        }
        
        public async Task<bool> Execute(HasOtherScheduledScanAtTimeQuery query)
        {
            var scheduledScans = await _scheduledScanRepository.GetScheduledScans(query.Hour, query.Minute);

            // Skipping the query's own Id means a scan never counts as clashing with its own
            // stored record.
            return scheduledScans
                .Where(scheduledScan => SequenceEquals(ScheduledScanMapper.ParseDaysOfWeek(scheduledScan.Days), query.Days))
                .Any(scheduledScan => scheduledScan.Id != query.ScheduledScanId);
        }

        /// <summary>
        /// This is a set comparison, so order and repeats are ignored: Mon, Mon, Wed matches Wed,
        /// Mon.
        /// </summary>
        private static bool SequenceEquals<T>(IEnumerable<T> first, IEnumerable<T> second)
        {
            var firstSet = new HashSet<T>(first);
            return firstSet.SetEquals(second);
        }
    }
}
