/*
 * Handles the approve and reject root-certificate commands sent through MediatR. Approval stores
 * the approved flag as true and then publishes RootCertificateApproved. Rejection only publishes
 * RootCertificateRejected and writes nothing.
 */
using MediatR;
using TelleRen.Persistence.Contracts.Settings;
using Calvelix.AntivirusService.Features.Settings.Events;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Settings.Commands.Handlers;

public class RootCertificateCommandsHandler : IRequestHandler<ApproveRootCertificateCommand>,
    IRequestHandler<RejectRootCertificateCommand>
{
    private readonly IAntivirusSettingsRepository _antivirusSettingsRepository;
    private readonly IEventAggregator _eventAggregator;

    public RootCertificateCommandsHandler(
        IAntivirusSettingsRepository antivirusSettingsRepository,
        IEventAggregator eventAggregator)
    {
        _antivirusSettingsRepository = antivirusSettingsRepository;
        _eventAggregator = eventAggregator;
    }

    public async Task Handle(ApproveRootCertificateCommand request, CancellationToken token)
    {
        // The save is awaited before publishing, so if it throws, no approval event goes out.
        await _antivirusSettingsRepository.SaveIsRootCertApproved(true);
        await _eventAggregator.PublishAsync(new RootCertificateApproved(), token);
    }

    public async Task Handle(RejectRootCertificateCommand request, CancellationToken token)
    {
        await _eventAggregator.PublishAsync(new RootCertificateRejected(), token);
    }
}
