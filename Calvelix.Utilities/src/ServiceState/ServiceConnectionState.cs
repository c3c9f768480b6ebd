/*
 * Stages of a service connection and its authentication, as a plain enum. Members take implicit
 * values counting up from NotStarted at 0. Inserting or reordering a member therefore shifts the
 * value of every member after it.
 */
namespace Calvelix.Utilities.ServiceState;

public enum ServiceConnectionState
{
    NotStarted,
    AuthenticationStarted,
    AuthenticationWaitForServicePublicKey,
    AuthenticationAppPublicKeySent,
    AuthenticationTokenGot,
    AuthenticationTokenDecrypted,
    AuthenticationHeadersSet,
    AuthenticationConnectionEncrypterSet,
    AuthenticationSuccess,
    AuthenticationFailure,
    /// <summary>
    /// The connection stages start here and continue the same numbering.
    /// </summary>
    ConnectionStarted,
    UnexpectedServiceError,
    Opening,
    KeysExchanging,
    WaitingForToken,
    CalculatingToken,
    Authenticated,
    SettingUpAuth,
    AuthComplete,
    Connecting,
    Connected,
    AuthFailed,
    Failed,
}
