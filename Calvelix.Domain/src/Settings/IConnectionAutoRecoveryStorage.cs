/*
 * Declares auto-recovery persistence: an enabled flag, stored ConnectionAutoRecoveryDetails, a
 * status update that pairs a recover flag with details, and a shutdown time as a DateTimeOffset.
 */
using System;
using System.Threading.Tasks;

namespace Calvelix.Domain.Settings
{
    public interface IConnectionAutoRecoveryStorage
    {
        Task<bool> IsAutoRecoveryEnabled();
        Task<ConnectionAutoRecoveryDetails> GetAutoRecoveryDetails();
        Task UpdateAutoRecoveryStatus(bool shouldRecover, ConnectionAutoRecoveryDetails autoRecoveryDetails);
        Task UpdateAutoRecoveryShutdownDetails(DateTimeOffset shutDownAt);
    }
}
