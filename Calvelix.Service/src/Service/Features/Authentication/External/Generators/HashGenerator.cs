using System.Security.Cryptography;
using System.Text;

namespace Calvelix.Service.Features.Authentication.External.Generators;

/// <summary>
/// PKCE helpers: unpadded base64url text.
/// </summary>
public class HashGenerator : IHashGenerator
{
    public string GenerateSha256Base64String(string value) => Base64UrlEncodeNoPadding(SHA256.HashData(Encoding.ASCII.GetBytes(value)));

    /// <summary>
    /// The random bytes are cut to 128 characters, the longest PKCE verifier.
    /// </summary>
    public string GenerateBase64String(int length)
    {
        var encoded = Base64UrlEncodeNoPadding(RandomNumberGenerator.GetBytes(length));
        return encoded.Length > 128 ? encoded[..128] : encoded;
    }

    private static string Base64UrlEncodeNoPadding(byte[] buffer) =>
        Convert.ToBase64String(buffer).Replace("+", "-").Replace("/", "_").Replace("=", "");
}
