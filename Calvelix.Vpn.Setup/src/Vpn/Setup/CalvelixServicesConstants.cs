namespace Calvelix.Vpn.Setup;

/// <summary>
/// Names the setup registers its services under with sc; the same names stand in the handlers that
/// stop and remove them ("Calvelix Service", "SharkDivert").
/// </summary>
public static class CalvelixServicesConstants
{
    public const string PriveLioServiceName = "Calvelix Service";

    public const string CalvelixBypasserRegistryKey = "SharkDivert";
}
