/*
 * Contract that turns an input string into an encrypted string. It declares no decryption.
 */
namespace Calvelix.Infrastructure.Encryption.Encryptors;

public interface IEncryption
{
    string Encrypt(string input);
}
