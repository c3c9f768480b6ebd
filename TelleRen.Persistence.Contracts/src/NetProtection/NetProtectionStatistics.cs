namespace TelleRen.Persistence.Contracts.NetProtection;

public class NetProtectionStatistics
{
    public int Id { get; set; }

    /// <summary>
    /// An int: at int.MaxValue, adding one in an unchecked context wraps to int.MinValue.
    /// </summary>
    public int TotalMaliciousWebsitesBlocked { get; set; }
}
