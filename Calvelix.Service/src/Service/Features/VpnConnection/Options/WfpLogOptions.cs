namespace Calvelix.Service.Features.VpnConnection.Options;

/// <summary>
/// Where VpnWfpLoggingManager writes the firewall (WFP) filter dump.
/// </summary>
public record WfpLogOptions
{
    public required string LogFilePath { get; init; }
}
