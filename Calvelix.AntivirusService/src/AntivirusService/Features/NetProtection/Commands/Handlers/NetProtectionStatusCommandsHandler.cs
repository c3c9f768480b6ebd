/*
 * Drives the net protection scanner through on, off, pause and resume while keeping the startup
 * flag in the settings repository. Each state change writes that flag before calling the scanner.
 * Turn-on and resume share one private helper that reports the scanner's start result. They
 * publish different events, NetProtectionPauseCancelled and NetProtectionResumed, and each only
 * when the scanner was paused beforehand and then started successfully.
 */
using MediatR;
using NLog;
using TelleRen.Core.Contracts.NetProtection;
using TelleRen.Core.Contracts.NetProtection.Models;
using TelleRen.Persistence.Contracts.NetProtection;
using Calvelix.AntivirusService.Features.NetProtection.Events;
using Calvelix.Messaging;
using Calvelix.Utilities.Common.Commands.Results;
using NetProtectionStatus = TelleRen.Core.Contracts.NetProtection.Models.NetProtectionStatus;

namespace Calvelix.AntivirusService.Features.NetProtection.Commands.Handlers;

public class NetProtectionStatusCommandsHandler :
	IRequestHandler<TurnOnNetProtectionCommand, CommandResult>,
	IRequestHandler<ResumeNetProtectionCommand>,
	IRequestHandler<TurnOffNetProtectionCommand>,
	IRequestHandler<TurnOffNetProtectionUntilStartUpCommand>,
	IRequestHandler<PauseNetProtectionCommand>,
	IRequestHandler<StartNetProtectionNotifierCommand>
{
	private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
	private readonly INetProtectionScanner _netProtectionScanner;
	private readonly INetProtectionSettingsRepository _netProtectionSettingsRepository;
	private readonly IEventAggregator _eventAggregator;

	public NetProtectionStatusCommandsHandler(INetProtectionScanner netProtectionScanner,
		INetProtectionSettingsRepository netProtectionSettingsRepository,
		IEventAggregator eventAggregator)
	{
		_netProtectionScanner = netProtectionScanner;
		_netProtectionSettingsRepository = netProtectionSettingsRepository;
		_eventAggregator = eventAggregator;
	}

	public async Task Handle(StartNetProtectionNotifierCommand request, CancellationToken cancellationToken)
	{
		await _netProtectionScanner.StartNotifier();
	}

	public async Task Handle(PauseNetProtectionCommand request, CancellationToken cancellationToken)
	{
		_logger.Info($"Pausing NET protection for {request.PauseTime}");
		// Pausing leaves the startup flag true, so protection still starts with the service after
		// a restart during the pause.
		await _netProtectionSettingsRepository.SetShouldStartNetProtectionOnStartup(true);
		await _netProtectionScanner.Pause(request.PauseTime);
	}

	public async Task Handle(ResumeNetProtectionCommand request, CancellationToken cancellationToken)
	{
		_logger.Info("Resuming NET protection");
		// The status must be captured before the start call, because the event depends on the
		// state the scanner was in beforehand.
		var wasPausedBeforeResume = _netProtectionScanner.Status == NetProtectionStatus.Paused;
		// Unlike turn-on, resume discards the CommandResult and returns nothing to the sender.
		var isOn = (await TurnOnNetProtection()).WasSuccessful;

		if (isOn && wasPausedBeforeResume)
		{
			await _eventAggregator.PublishAsync(new NetProtectionResumed());
		}
	}

	public async Task<CommandResult> Handle(TurnOnNetProtectionCommand request, CancellationToken cancellationToken)
	{
		_logger.Info("Starting NET protection");
		var wasPausedBeforeTurnOn = _netProtectionScanner.Status == NetProtectionStatus.Paused;

		var result = await TurnOnNetProtection();
		if (result.WasSuccessful && wasPausedBeforeTurnOn)
		{
			await _eventAggregator.PublishAsync(new NetProtectionPauseCancelled());
		}

		return result;
	}

	private async Task<CommandResult> TurnOnNetProtection()
	{
		// The flag is written before Start, so it stays true even when Start reports failure and
		// WasSuccessful is false.
		await _netProtectionSettingsRepository.SetShouldStartNetProtectionOnStartup(true);
		var isOn = await _netProtectionScanner.Start();

		return new CommandResult { WasSuccessful = isOn };
	}

	public async Task Handle(TurnOffNetProtectionCommand request, CancellationToken cancellationToken)
	{
		_logger.Info("Stopping NET protection");
		// Clearing the flag keeps protection off after the next service start as well.
		await _netProtectionSettingsRepository.SetShouldStartNetProtectionOnStartup(false);
		await _netProtectionScanner.Stop();
	}

	public async Task Handle(TurnOffNetProtectionUntilStartUpCommand request, CancellationToken cancellationToken)
	{
		_logger.Info("Stopping NET protection until startup");
		// The flag is set true here, so only the current run is stopped and the stored setting
		// still asks for protection at the next startup.
		await _netProtectionSettingsRepository.SetShouldStartNetProtectionOnStartup(true);
		await _netProtectionScanner.Stop();
	}
}
