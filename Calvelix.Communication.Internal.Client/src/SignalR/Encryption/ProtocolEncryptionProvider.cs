/*
 * Holds one connection encrypter that can be set or replaced at any time and is read back on
 * demand.
 */
using Calvelix.Utilities.Security.InterprocessSecurity;

namespace Calvelix.Communication.Internal.Client.SignalR.Encryption;

public class ProtocolEncryptionProvider : IProtocolEncryptionProvider
{
    /// <summary>
    /// Null until SetEncryption is called, so GetEncrypter can return null before then.
    /// </summary>
    private IConnectionEncrypter _encrypter;
    
    public IConnectionEncrypter GetEncrypter()
    {
        return _encrypter;
    }

    public void SetEncryption(IConnectionEncrypter encrypter)
    {
        _encrypter = encrypter;
    }
}
