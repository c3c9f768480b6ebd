/*
 * Gives the message protocol access to the current connection encrypter.
 */
namespace Calvelix.Communication.Internal.Client.SignalR.Encryption;

using Calvelix.Utilities.Security.InterprocessSecurity;

public interface IProtocolEncryptionProvider
{
    IConnectionEncrypter GetEncrypter();
}
