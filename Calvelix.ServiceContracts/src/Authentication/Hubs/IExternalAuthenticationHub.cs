/*
 * Declares client-to-server invoke calls that start login through one of three external providers,
 * each returning an ExternalLoginResponse. It also declares calls to cancel an external login in
 * progress and to create an account from a registration token.
 */
using Calvelix.Messaging.CommunicationProtocol;
using Calvelix.ServiceContracts.Authentication.Responses;

namespace Calvelix.ServiceContracts.Authentication.Hubs;

public interface IExternalAuthenticationHub
{
  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task CancelExternalLogin();

  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task<ExternalLoginResponse> LoginWithGoogle();

  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task<ExternalLoginResponse> LoginWithMicrosoft();

  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task<ExternalLoginResponse> LoginWithApple();

  /// <summary>
  /// Returns a plain task, so the outcome is not handed back as a value.
  /// </summary>
  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task CreateAccount(string registrationToken);
}
