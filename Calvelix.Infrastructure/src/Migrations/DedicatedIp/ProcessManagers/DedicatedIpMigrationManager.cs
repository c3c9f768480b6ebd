/*
 * Starts the dedicated IP sensitive data migration when VPN service availability changes. Each
 * VpnServiceAvailabilityChanged message logs a start line. The migration then runs only when the
 * message reports a connection and the migration flag is not yet set.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using Calvelix.Domain.Application.Events;

namespace Calvelix.Infrastructure.Migrations.DedicatedIp.ProcessManagers;

public class DedicatedIpMigrationManager : IHandle<VpnServiceAvailabilityChanged>
{
    private readonly IDedicatedIpSensitiveDataMigration _dedicatedIpSensitiveDataMigration;
    private static readonly Logger _logger = NLog.LogManager.GetCurrentClassLogger();

    public DedicatedIpMigrationManager(IDedicatedIpSensitiveDataMigration dedicatedIpSensitiveDataMigration)
    {
        _dedicatedIpSensitiveDataMigration = dedicatedIpSensitiveDataMigration;
    }

    public async Task HandleAsync(VpnServiceAvailabilityChanged message, CancellationToken cancellationToken)
    {
        _logger.Info("Dedicated IP migration manager started");

        // IsConnected is tested first, so the stored flag is not read while disconnected.
        if (!message.IsConnected || await _dedicatedIpSensitiveDataMigration.WasMigrated())
            return;

        await _dedicatedIpSensitiveDataMigration.RunMigration();
    }
}
