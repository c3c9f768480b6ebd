/*
 * Stores whether net protection should start with the service, then announces the change. The save
 * is awaited before NetProtectionStartUpConfigurationChanged is published, so subscribers that
 * read the repository see the new value. If saving throws, no event goes out.
 */
using MediatR;
using TelleRen.Persistence.Contracts.NetProtection;
using Calvelix.AntivirusService.Features.NetProtection.Commands;
using Calvelix.AntivirusService.Features.NetProtection.Events;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.NetProtection.Commands.Handlers;

public class NetProtectionStartupConfigurationCommandHandler : IRequestHandler<ConfigureNetProtectionStartupCommand>
{
	private readonly INetProtectionSettingsRepository _settingsRepository;
	private readonly IEventAggregator _eventAggregator;

	public NetProtectionStartupConfigurationCommandHandler(INetProtectionSettingsRepository settingsRepository,
		IEventAggregator eventAggregator)
	{
		_settingsRepository = settingsRepository;
		_eventAggregator = eventAggregator;
	}

	public async Task Handle(ConfigureNetProtectionStartupCommand request, CancellationToken cancellationToken)
	{
		await _settingsRepository.SetShouldStartNetProtectionOnStartup(request.ShouldStartNetProtectionOnStartup);
		// The event carries no data, so subscribers must read the repository to learn the new
		// flag. Only the publish, not the save, receives the cancellation token.
		await _eventAggregator.PublishAsync(new NetProtectionStartUpConfigurationChanged(), cancellationToken);
	}
}
