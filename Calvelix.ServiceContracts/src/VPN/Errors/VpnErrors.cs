/*
 * Groups integer VPN error codes into nested static classes by area, each with its own thousand
 * range: 1000s general, 2000s OpenVPN, 3000s WireGuard. The values are const, so they are compiled
 * into callers, and changing a number requires rebuilding every assembly that uses it.
 */
namespace Calvelix.ServiceContracts.VPN.Errors;

public static class VpnErrors
{
  public static class General
  {
    /// <summary>
    /// Codes start at 1000, so 0 is not a defined code in any group.
    /// </summary>
    public const int Unknown = 1000;
    public const int Authorization = 1001;
    public const int ServiceRequestFailed = 1002;
    public const int NetworkUnavailable = 1003;
    public const int EnableLeakProtectionFailed = 1004;
  }

  public static class OpenVpn
  {
    public const int NetshError = 2000;
    public const int TapAdapterInUser = 2001;
    public const int NoTapAdapters = 2002;
    public const int TapRequiresUpdate = 2003;
    public const int Timeout = 2004;
    public const int ConnectedWithError = 2005;
  }

  public static class Wireguard
  {
    public const int NetworkAdapterNotFound = 3000;
    public const int NetworkAdapterDown = 3001;
    public const int NetworkAdapterEmptyId = 3002;
    public const int NetworkAdapterUnknown = 3003;
    public const int PingAfterConnectionFailed = 3004;

    /// <summary>
    /// Within the WireGuard range, the hundreds digit splits codes into blocks: 30xx adapter, 31xx
    /// configuration, 32xx service, 33xx phantom device and 34xx key generation. For example, 3204
    /// sits in the service block.
    /// </summary>
    public const int ConfigurationCreationFailed = 3100;
    public const int ConfigurationFileMissing = 3101;
    public const int ConfigurationMissingPrivateKey = 3102;
    public const int ConfigurationMissingServerPublicKey = 3103;
    public const int ConfigurationMissingServerEndpoint = 3104;

    public const int ServiceConfigurationMissing = 3200;
    public const int ServicePathMissing = 3201;
    public const int ServiceInvalidCertificate = 3202;
    public const int ServiceUpdateFailed = 3203;
    public const int ServiceStartFailed = 3204;
    public const int ServiceDeleteFailed = 3205;
    public const int ServiceCreationFailed = 3206;
    public const int ServiceManagerOpenFailed = 3207;

    public const int PhantomDeviceRemoveFailed = 3300;
    
    public const int KeysGenerationFailed = 3400;

  }
}
