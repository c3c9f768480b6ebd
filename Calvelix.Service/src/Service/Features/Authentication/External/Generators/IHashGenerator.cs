/*
 * Declares a Base64 SHA-256 digest of a string, and a Base64 string built from an int length.
 */
namespace Calvelix.Service.Features.Authentication.External.Generators
{
    public interface IHashGenerator
    {
        string GenerateSha256Base64String(string value);

        string GenerateBase64String(int length);
    }
}
