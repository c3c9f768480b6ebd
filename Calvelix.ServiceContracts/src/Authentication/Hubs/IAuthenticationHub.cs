/*
 * Declares the client-to-server invoke calls for login with credentials or a hash, two-factor
 * verification, syncing, renewing and reading tokens, logout and password change. Every member
 * carries the same invoke attribute with client-to-server direction, so each is a request the
 * client sends and then awaits.
 */
using Calvelix.Messaging.CommunicationProtocol;
using Calvelix.ServiceContracts.Authentication.Responses;

namespace Calvelix.ServiceContracts.Authentication.Hubs;

public interface IAuthenticationHub
{
  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task SynchronizeTokens(string authToken, string renewToken);

  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task<LoginResponse> LoginWithCredentials(string username, string password);

  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task<LoginResponse> LoginWithHash(string authenticationHash);

  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task<bool> VerifyTwoFactorAuthentication(string authToken, string renewalToken, string code);

  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task<string> RenewToken(string currentAuthToken);

  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task Logout();

  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task<string> GetAuthToken();

  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task<ChangePasswordResponse> ChangePassword(string oldPassword, string newPassword);
}
