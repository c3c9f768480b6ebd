/*
 * Produces an encrypted Base64 copy of a WireGuard config file for the log. TryLogConfig calls
 * LoadEncryptedConfig, which first blanks private key values through
 * GetConfigWithHiddenPrivateKey. It then AES-encrypts the UTF-8 text with a key and IV derived
 * from a constant passphrase, and TryLogConfig logs the result.
 */
using System.Security.Cryptography;
using NLog;
using System.Text;

namespace Calvelix.Service.Features.VpnConnection.Wireguard.Configuration;

public class EncryptedWireGuardConfigLogger : IWireGuardConfigLogger
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    public async Task TryLogConfig(string configPath, CancellationToken token = default)
    {
        try
        {
            _logger.Info("Reading config");
            string encryptedWgcfgArchive = await LoadEncryptedConfig(configPath, token);
            _logger.Info(encryptedWgcfgArchive);
        }
        catch (Exception ex)
        {
            // Read, encryption and cancellation failures all end here, so callers never receive an
            // exception.
            _logger.Error(ex, "Failed to log config");
        }
    }

    private static async Task<string> LoadEncryptedConfig(string configPath, CancellationToken token)
    {
        using Aes aes = Aes.Create();
        const string key = "<config-log-passphrase>";
        Rfc2898DeriveBytes keyGen = new Rfc2898DeriveBytes(key, Array.Empty<byte>(), 3, HashAlgorithmName.SHA256);
        // Successive GetBytes calls continue the same derived stream, so the key is the first 32
        // bytes and the IV the next 16; swapping the two calls changes both.
        byte[] aesKey = keyGen.GetBytes(32); // aes key
        byte[] aesIV = keyGen.GetBytes(16); // aes IV

        aes.Key = aesKey;
        aes.IV = aesIV;

        using MemoryStream ms = new();
        await using CryptoStream encryptionStream = new(ms, aes.CreateEncryptor(), CryptoStreamMode.Write);

        // hide private key
        var cfgData = await GetConfigWithHiddenPrivateKey(configPath, token);
        await using var cfgFileStream = new MemoryStream(Encoding.UTF8.GetBytes(cfgData));
        await cfgFileStream.CopyToAsync(encryptionStream, token);

        // Writes the final padded block; reading ms before this would leave the last block out.
        await encryptionStream.FlushFinalBlockAsync(token); // Ensure all data is written to the MemoryStream

        byte[] encryptedBytes = ms.ToArray();

        // Convert encrypted data to Base64 string
        return Convert.ToBase64String(encryptedBytes);
    }

    private static async Task<string> GetConfigWithHiddenPrivateKey(string configPath, CancellationToken token)
    {
        var fileData = await File.ReadAllTextAsync(configPath, token);
        
        //hide private key
        const string privateKeyPrefix = "PrivateKey =";
        // Lines starting with the prefix, in any letter case, are cut to the prefix alone, so
        // "PrivateKey = abc" becomes "PrivateKey ="; all other lines pass through unchanged.
        return string.Join(Environment.NewLine, fileData.Split(Environment.NewLine).Select(a => a.StartsWith(privateKeyPrefix, StringComparison.OrdinalIgnoreCase) ? a.Substring(0, privateKeyPrefix.Length) : a).ToArray());
    }
}
