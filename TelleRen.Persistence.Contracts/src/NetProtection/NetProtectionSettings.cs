namespace TelleRen.Persistence.Contracts.NetProtection;

public class NetProtectionSettings
{
    public int Id { get; set; }

    /// <summary>
    /// Null until a choice is saved.
    /// </summary>
    public bool? ShouldStartNetProtectionOnStartUp { get; set; }
}
