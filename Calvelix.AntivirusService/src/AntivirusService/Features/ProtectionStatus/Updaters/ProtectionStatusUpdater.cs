/*
 * Works out the current protection status from the realtime and web protection queries sent
 * through MediatR and from the enabled scheduled scans in the repository, and turns on any
 * protection that is off. TurnOnProtections handles realtime protection, then web protection, then
 * scheduled scans. Before each one it stores a "turning on" state and publishes
 * ProtectionStateChanged, then waits the configured interval and sends the command. While that
 * state is stored, GetProtectionStatus reports it instead of the counted state. The final
 * UpdateProtectionStatus() call clears it.
 */
using System.Linq;
using System.Threading.Tasks;
using MediatR;
using NLog;
using Calvelix.AntivirusService.Contracts.NetProtection.Models;
using Calvelix.AntivirusService.Contracts.ProtectionStatus.Models;
using Calvelix.AntivirusService.Contracts.RealtimeProtection.Models;
using Calvelix.AntivirusService.Features.NetProtection.Commands;
using Calvelix.AntivirusService.Features.NetProtection.Queries;
using Calvelix.AntivirusService.Features.ProtectionStatus.Events;
using Calvelix.AntivirusService.Features.ProtectionStatus.Options;
using Calvelix.AntivirusService.Features.RealtimeProtection.Commands;
using Calvelix.AntivirusService.Features.RealtimeProtection.Queries;
using Calvelix.AntivirusService.Features.ScheduledScans.Commands;
using TelleRen.Persistence.Contracts.ScheduledScans;
using TelleRen.Persistence.Contracts.Scanning;
using Calvelix.Messaging;
using Calvelix.Utilities.Common.Commands.Results;

namespace Calvelix.AntivirusService.Features.ProtectionStatus.Updaters;

public class ProtectionStatusUpdater : IProtectionStatusUpdater
{
	private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
	private readonly IScheduledScanRepository _scheduledScanRepository;
	private readonly IEventAggregator _eventAggregator;
	private readonly IMediator _mediator;
	private readonly ProtectionStatusOptions _options;
	/// <summary>
	/// Null means GetProtectionState derives the state from the counts. The field is written only
	/// by UpdateProtectionStatus.
	/// </summary>
	private Contracts.ProtectionStatus.Models.ProtectionState? _activatingProtectionState;

	public ProtectionStatusUpdater(
		IScheduledScanRepository scheduledScanRepository,
		IMediator mediator,
		IEventAggregator eventAggregator,
		ProtectionStatusOptions options)
	{
		_scheduledScanRepository = scheduledScanRepository;
		_eventAggregator = eventAggregator;
		_mediator = mediator;
		_options = options;
	}

	public async Task<Models.ProtectionStatus> GetProtectionStatus()
	{
		var isWebProtectionOn = await IsWebProtectionOn();
		var isRealtimeProtectionOn = await IsRealtimeProtectionOn();

		var scheduledScans = await _scheduledScanRepository.GetEnabledScheduledScans();
		// Only the Full and Quick types count, so an enabled scan of any other type leaves
		// anyScheduledScansOn false.
		var isScheduledFullScanOn = scheduledScans.Any(s => s.Type == ScanType.Full);
		var isScheduledQuickScanOn = scheduledScans.Any(s => s.Type == ScanType.Quick);
		var anyScheduledScansOn = isScheduledFullScanOn || isScheduledQuickScanOn;

		var protectionState = GetProtectionState(isRealtimeProtectionOn, isWebProtectionOn, anyScheduledScansOn);

		var protectionStatus = new Models.ProtectionStatus
		{
			IsScheduledQuickScanOn = isScheduledQuickScanOn,
			IsScheduledFullScanOn = isScheduledFullScanOn,
			IsWebProtectionOn = isWebProtectionOn,
			IsRealtimeProtectionOn = isRealtimeProtectionOn,
			ProtectionState = protectionState,
		};

		_logger.Info($"Current protection status: {protectionStatus}");

		return protectionStatus;
	}

	public async Task TurnOnProtections()
	{
		// Each step awaits the one before it, and a failed realtime step does not stop the later
		// ones. Results of the scheduled scan commands are not checked, so only realtime or web
		// failures raise FailedToTurnOnSomeProtections.
		var isRealtimeEnabledSuccessfully = await TurnOnRealtimeProtection();
		var isNetProtectionEnabledSuccessfully = await TurnOnWebProtection();
		await TurnOnScheduledScans();

		// Clears the in-progress state and publishes a change before any failure event, so
		// listeners re-read the final counted status first.
		await UpdateProtectionStatus();

		if (!isRealtimeEnabledSuccessfully || !isNetProtectionEnabledSuccessfully)
		{
			await _eventAggregator.PublishAsync(new FailedToTurnOnSomeProtections());
		}
	}

	private async Task<bool> TurnOnRealtimeProtection()
	{
		var isTurnedOn = await IsRealtimeProtectionOn();
		// A protection that is already on returns true without publishing a state or waiting, so
		// it adds no delay.
		if (isTurnedOn)
		{
			return true;
		}

		_logger.Info("Turing on realtime protection");
		// The state is published before the delay, so listeners can see it for at least one
		// interval before the command is sent.
		await UpdateProtectionStatus(Contracts.ProtectionStatus.Models.ProtectionState.TurningOnRealtimeProtection);
		await WaitBetweenTurningOnProtections();
		var result = await _mediator.Send(new TurnOnRealtimeProtectionCommand());

		return result.WasSuccessful;
	}

	private async Task<bool> TurnOnWebProtection()
	{
		var isTurnedOn = await IsWebProtectionOn();
		if (isTurnedOn)
		{
			return true;
		}

		_logger.Info("Turing on web protection");
		await UpdateProtectionStatus(Contracts.ProtectionStatus.Models.ProtectionState.TurningOnWebProtection);
		await WaitBetweenTurningOnProtections();
		var result = await _mediator.Send(new TurnOnNetProtectionCommand());

		return result.WasSuccessful;
	}

	private async Task TurnOnScheduledScans()
	{
		var disabledScheduledScans = await _scheduledScanRepository.GetDisabledScheduledScans();
		// With no disabled scans, no state is published. Otherwise each scan waits one interval
		// before its command, so three disabled scans cost three waits.
		if (disabledScheduledScans.Any())
		{
			_logger.Info("Turing on scheduled scans");
			await UpdateProtectionStatus(Contracts.ProtectionStatus.Models.ProtectionState.TurningOnScheduledScans);
			foreach (var scheduledScan in disabledScheduledScans)
			{
				await WaitBetweenTurningOnProtections();
				await _mediator.Send(new TurnOnScheduledScanCommand()
				{
					Id = scheduledScan.Id,
				});
			}
		}
	}

	private async Task<bool> IsRealtimeProtectionOn()
	{
		var realtimeProtectionStatus = await _mediator.Send(new RealtimeProtectionStatusQuery());

		return realtimeProtectionStatus == RealtimeProtectionStatus.On;
	}

	private async Task<bool> IsWebProtectionOn()
	{
		var webProtectionStatus = await _mediator.Send(new NetProtectionStatusQuery());

		return webProtectionStatus == NetProtectionStatus.On;
	}

	/// <summary>
	/// Called with no argument, this clears the in-progress state. The event carries no data, so
	/// listeners must call GetProtectionStatus to learn the new status.
	/// </summary>
	private async Task UpdateProtectionStatus(Contracts.ProtectionStatus.Models.ProtectionState? protectionState = null)
	{
		_activatingProtectionState = protectionState;
		await _eventAggregator.PublishAsync(new ProtectionStateChanged());
	}

	private Contracts.ProtectionStatus.Models.ProtectionState GetProtectionState(bool isRealtimeProtectionOn, bool isWebProtectionOn, bool anyScheduledScansOn)
	{
		// An in-progress state takes priority over the counted result, even if every protection is
		// already on.
		if (_activatingProtectionState.HasValue)
		{
			return _activatingProtectionState.Value;
		}

		// Example: realtime on, web off, one scheduled scan enabled gives 2, reported as SomeProtectionsOff.
		var protectionsOnCount = (isRealtimeProtectionOn ? 1 : 0) + (isWebProtectionOn ? 1 : 0) + (anyScheduledScansOn ? 1 : 0);

		// A count of 0 falls to the default arm and gives AllProtectionsOff.
		return protectionsOnCount switch
		{
			3 => Contracts.ProtectionStatus.Models.ProtectionState.Safe,
			2 => Contracts.ProtectionStatus.Models.ProtectionState.SomeProtectionsOff,
			1 => Contracts.ProtectionStatus.Models.ProtectionState.ProtectionOff,
			_ => Contracts.ProtectionStatus.Models.ProtectionState.AllProtectionsOff,
		};
	}

	private async Task WaitBetweenTurningOnProtections()
	{
		await Task.Delay(_options.TurningOnProtectionsInterval);
	}
}
