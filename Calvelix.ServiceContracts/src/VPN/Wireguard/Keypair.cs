namespace Calvelix.ServiceContracts.VPN.Wireguard;

/// <summary>
/// A WireGuard key pair, each key Base64 text of 32 bytes.
/// </summary>
public record Keypair
{
    public string? Public { get; init; }

    public string? Private { get; init; }

    public bool IsValid() => IsValidKey(Public) && IsValidKey(Private);

    private static bool IsValidKey(string? key)
    {
        var bytes = new byte[32];
        return !string.IsNullOrEmpty(key)
               && Convert.TryFromBase64String(key, bytes, out var written)
               && written == 32;
    }
}
