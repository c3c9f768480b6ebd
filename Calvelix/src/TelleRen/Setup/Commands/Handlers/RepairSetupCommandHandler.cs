/*
 * Handles the MediatR command that starts an antivirus setup repair. It first makes sure the
 * antivirus hub connection is up, then reads the current setup configuration. From that
 * configuration it starts a repair with the configured license type and root certificate approval.
 */
using MediatR;
using NLog;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Infrastructure.Antivirus.Managers.Interfaces;
using Calvelix.Infrastructure.Antivirus.Setup;
using Calvelix.Infrastructure.Common.ServiceCommunication.Connectors;
using Calvelix.Utilities;

namespace TelleRen.Setup.Commands.Handlers;

public class RepairSetupCommandHandler : IRequestHandler<StartRepairCommand>
{
    private readonly IAntivirusSetupProcessManager _setupProcessManager;
    private readonly ISetupClient _setupClient;
    private readonly IAntivirusHubConnectionManager _antivirusHubConnectionManager;
    
    private readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    public RepairSetupCommandHandler(ISetupClient setupClient, IAntivirusSetupProcessManager setupProcessManager, IAntivirusHubConnectionManager antivirusHubConnectionManager)
    {
        _setupClient = setupClient;
        _setupProcessManager = setupProcessManager;
        _antivirusHubConnectionManager = antivirusHubConnectionManager;
    }
    public async Task Handle(StartRepairCommand request, CancellationToken cancellationToken)
    {
        _logger.Info("Starting repair setup process...");

        // Reconnecting before the config request lets the setup client reach the service even
        // after the hub connection dropped.
        if (!_antivirusHubConnectionManager.IsConnected())
        {
            await _antivirusHubConnectionManager.RestartConnectionAsync();
        }
        
        var configResult = await _setupClient.GetCurrentSetupConfig();
        
        // The repair is fire-and-forget, so Handle returns before the repair finishes. Nothing
        // here handles a failed configuration result.
        configResult.OnSuccess(a => _setupProcessManager.StartRepairProcess(a.LicenseType, a.IsRootCertificateApproved).Forget());
    }
}
