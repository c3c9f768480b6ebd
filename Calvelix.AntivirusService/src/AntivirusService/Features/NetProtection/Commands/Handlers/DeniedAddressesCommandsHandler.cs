/*
 * Handles two MediatR commands that add or remove an address on the denied list. Each logs the
 * address at Info level, then passes it unchanged to the denied-addresses configurator.
 */
using MediatR;
using NLog;
using TelleRen.Core.Contracts.NetProtection;

namespace Calvelix.AntivirusService.Features.NetProtection.Commands.Handlers;

public class DeniedAddressesCommandsHandler :
	IRequestHandler<AddDeniedAddressCommand>,
	IRequestHandler<RemoveDeniedAddressCommand>
{
	private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
	private readonly IDeniedAddressesConfigurator _iDeniedAddressesConfigurator;

	public DeniedAddressesCommandsHandler(IDeniedAddressesConfigurator iDeniedAddressesConfigurator)
	{
		_iDeniedAddressesConfigurator = iDeniedAddressesConfigurator;
	}

	public Task Handle(AddDeniedAddressCommand request, CancellationToken cancellationToken)
	{
		_logger.Info("Adding denied address: " + request.Address);

		_iDeniedAddressesConfigurator.AddDeniedAddress(request.Address);
		// The work is done synchronously and the cancellation token is not consulted. An exception
		// from the configurator is thrown straight out of Handle rather than stored in the
		// returned task.
		return Task.CompletedTask;
	}

	public Task Handle(RemoveDeniedAddressCommand request, CancellationToken cancellationToken)
	{
		_logger.Info("Removing denied address " + request.Address);

		_iDeniedAddressesConfigurator.RemoveDeniedAddress(request.Address);
		return Task.CompletedTask;
	}
}
