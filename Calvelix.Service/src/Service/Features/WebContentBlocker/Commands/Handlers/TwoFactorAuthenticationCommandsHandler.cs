/*
 * Runs the three two-factor commands by calling the authenticator and turning each result into
 * events on the aggregator. Enable and disable send the user's code. They attach a success
 * callback that publishes TwoFactorAuthenticationChanged with the new protection state, and a
 * failure callback that publishes an invalid-code event or a generic error event. Trigger sends
 * the request purpose and attaches only a failure callback, which picks its event from the HTTP
 * status of the result's errors.
 */
using MediatR;
using Calvelix.API;
using Calvelix.API.Extensions;
using Calvelix.Messaging;
using Calvelix.Service.Features.WebContentBlocker.Events;
using Calvelix.Service.Features.WebContentBlocker.Protection;
using Calvelix.ServiceContracts.WebContentBlocker.Models;
using Calvelix.Utilities;

namespace Calvelix.Service.Features.WebContentBlocker.Commands.Handlers;

public class TwoFactorAuthenticationCommandsHandler(ITwoFactorAuthenticator twoFactorAuthenticator, IEventAggregator eventAggregator) : IRequestHandler<TriggerTwoFactorAuthenticationCommand>,
  IRequestHandler<EnableTwoFactorAuthenticationCommand>,
  IRequestHandler<DisableTwoFactorAuthenticationCommand>
{
  private readonly ITwoFactorAuthenticator _twoFactorAuthenticator = twoFactorAuthenticator;
  private readonly IEventAggregator _eventAggregator = eventAggregator;

  public async Task Handle(DisableTwoFactorAuthenticationCommand request, CancellationToken cancellationToken) =>
    await _twoFactorAuthenticator
      .DisableTwoFactorAuthentication(request.Code)
      .OnFailureAsync(errors => SendEventFailedToToggle2Fa(errors, cancellationToken))
      .OnSuccessAsync(async () => await _eventAggregator.PublishAsync(new TwoFactorAuthenticationChanged { IsProtected = false }, cancellationToken));

  public async Task Handle(EnableTwoFactorAuthenticationCommand request, CancellationToken cancellationToken) =>
    await _twoFactorAuthenticator
      .EnableTwoFactorAuthentication(request.Code)
      .OnFailureAsync(errors => SendEventFailedToToggle2Fa(errors, cancellationToken))
      .OnSuccessAsync(async () => await _eventAggregator.PublishAsync(new TwoFactorAuthenticationChanged { IsProtected = true }, cancellationToken));

  /// <summary>
  /// No success callback is attached, so this handler publishes an event only when triggering
  /// fails.
  /// </summary>
  public async Task Handle(TriggerTwoFactorAuthenticationCommand request, CancellationToken cancellationToken) =>
    await _twoFactorAuthenticator
      .TriggerTwoFactorAuthentication(request.Purpose)
      .OnFailureAsync(async errors => await SendEventAccordingToStatus(errors, request.Purpose));

  private async Task SendEventAccordingToStatus(List<FluentResults.IError> errors, TwoFactorAuthenticationRequestPurpose purpose)
  {
    var httpError = errors.FirstOrDefaultHttpError();

    // If none of the errors carries an HTTP status, httpError is null and so is the switch value,
    // and the call falls through to the generic TwoFactorAuthenticationError.
    switch (httpError?.StatusCode)
    {
      case System.Net.HttpStatusCode.Locked:
        // These publishes pass no cancellation token, because this method is not given the one
        // that reaches Handle.
        await _eventAggregator.PublishAsync(new TwoFactorAuthenticationRequired { Purpose = purpose });
        break;
      case System.Net.HttpStatusCode.Conflict:
        await _eventAggregator.PublishAsync(new TwoFactorAuthenticationSetupRequired());
        break;
      case System.Net.HttpStatusCode.NotFound:
        await _eventAggregator.PublishAsync(new WebContentBlockerRemoteConfigDeleted());
        break;
      default:
        await _eventAggregator.PublishAsync(new TwoFactorAuthenticationError());
        break;
    }
  }

  private async Task SendEventFailedToToggle2Fa(List<FluentResults.IError> errors, CancellationToken cancellationToken)
  {
    // Here Locked means the code was rejected while switching protection on or off, whereas
    // SendEventAccordingToStatus turns Locked into a request for a code. Any other failure,
    // including one with no HTTP status, becomes a generic error.
    switch (errors.HasStatusCode(System.Net.HttpStatusCode.Locked))
    {
      case true:
        await _eventAggregator.PublishAsync(new TwoFactorAuthenticationInvalidCode(), cancellationToken);
        break;
      default:
        await _eventAggregator.PublishAsync(new TwoFactorAuthenticationError(), cancellationToken);
        break;
    }
  }
}
