/*
 * Handles the commands that turn realtime protection on, turn it off, turn it off until startup,
 * pause it, or disable it permanently. The on, off and pause handlers first write the matching
 * status to the settings repository and then drive the scanner. The until-startup and permanent
 * handlers drive only the scanner and write no status themselves. Only the turn-on command returns
 * a result, and that result carries whether the scanner's Start succeeded.
 */
using MediatR;
using TelleRen.Core.Contracts.RealtimeProtection;
using TelleRen.Persistence.Contracts.RealtimeProtection;
using TelleRen.Persistence.Contracts.Settings;
using Calvelix.Utilities.Common.Commands.Results;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.RealtimeProtection.Commands.Handlers;

public class RealtimeProtectionStatusCommandsHandler : IRequestHandler<TurnOnRealtimeProtectionCommand, CommandResult>,
    IRequestHandler<TurnOffRealtimeProtectionCommand>,
    IRequestHandler<TurnOffRealtimeProtectionUntilStartUpCommand>,
    IRequestHandler<PauseRealtimeProtectionCommand>,
    IRequestHandler<TurnOffRealtimeProtectionPermanentlyCommand>
{
    /// <summary>
    /// A static logger, so every instance of this handler writes to the same class logger.
    /// </summary>
    private static readonly NLog.ILogger _logger = NLog.LogManager.GetCurrentClassLogger();

    private readonly IRealtimeProtectionScanner _realtimeProtectionScanner;
    private readonly IAntivirusSettingsRepository _antivirusSettingsRepository;
    
    private readonly IEventAggregator _eventAggregator;

    public RealtimeProtectionStatusCommandsHandler(IRealtimeProtectionScanner realtimeProtectionScanner, IAntivirusSettingsRepository antivirusSettingsRepository, IEventAggregator eventAggregator)
    {
        _realtimeProtectionScanner = realtimeProtectionScanner;
        _antivirusSettingsRepository = antivirusSettingsRepository;
        _eventAggregator = eventAggregator;
    }

    public async Task Handle(PauseRealtimeProtectionCommand request, CancellationToken cancellationToken)
    {
        _logger.Info($"Snoozing realtime protection for {request.PauseTime}");
        // Snoozed is stored before the scanner is asked to pause for request.PauseTime.
        await _antivirusSettingsRepository.SetRealtimeProtectionStatus(RealtimeProtectionStatus.Snoozed);
        await _realtimeProtectionScanner.Pause(request.PauseTime);
    }

    public async Task Handle(TurnOffRealtimeProtectionCommand request, CancellationToken cancellationToken)
    {
        _logger.Info("Stopping realtime protection");

        await _antivirusSettingsRepository.SetRealtimeProtectionStatus(RealtimeProtectionStatus.Off);
        await _realtimeProtectionScanner.Stop();

        _logger.Info("Stopped realtime protection");
    }

    public async Task Handle(TurnOffRealtimeProtectionPermanentlyCommand request, CancellationToken cancellationToken)
    {
        _logger.Info("Stopping realtime protection permanently");
        await _realtimeProtectionScanner.DisablePermanently();
        _logger.Info("Stopped realtime protection permanently");
    }

    public async Task Handle(TurnOffRealtimeProtectionUntilStartUpCommand request, CancellationToken cancellationToken)
    {
        _logger.Info("Stopping realtime protection until start up");

        // No Off status is written here, so whatever status was stored before stays unchanged.
        await _realtimeProtectionScanner.Stop();
    }

    public async Task<CommandResult> Handle(TurnOnRealtimeProtectionCommand request, CancellationToken cancellationToken)
    {
        _logger.Info("Starting realtime protection");

        // On is stored before Start is awaited, so On stays stored even when Start returns false.
        // The returned result reflects only Start's outcome.
        await _antivirusSettingsRepository.SetRealtimeProtectionStatus(RealtimeProtectionStatus.On);

        bool wasSuccessful = await _realtimeProtectionScanner.Start();

        _logger.Info($"Started realtime protection: {wasSuccessful}");

        return new CommandResult
        {
            WasSuccessful = wasSuccessful
        };
    }
}
