/*
 * Answers whether any advanced tool can be offered. That is true when webcam protection is
 * supported by configuration or the email scam checker reports itself available.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using TelleRen.Common.Options;
using Calvelix.Features.EmailScamChecker.Queries;

namespace TelleRen.AdvancedFeatures.Queries.Handlers;

public class AdvancedToolsQueryHandler : IRequestHandler<AnyAdvancedToolsAvailableQuery, bool>
{
    private readonly WebcamProtectionOptions _webcamProtectionOptions;
    private readonly IMediator _mediator;

    public AdvancedToolsQueryHandler(
        WebcamProtectionOptions webcamProtectionOptions,
        IMediator mediator)
    {
        _webcamProtectionOptions = webcamProtectionOptions;
        _mediator = mediator;
    }

    public async Task<bool> Handle(
        AnyAdvancedToolsAvailableQuery request,
        CancellationToken cancellationToken)
    {
        // The email check is awaited before the OR, so it is sent even when webcam protection
        // alone would already decide the answer.
        var isEmailScamCheckerAvailable = await _mediator.Send(new IsEmailScamCheckerFeatureAvailableQuery());
        // For example, webcam unsupported and email checker available gives true; both false gives
        // false.
        return _webcamProtectionOptions.IsWebcamProtectionSupported || isEmailScamCheckerAvailable;
    }
}
