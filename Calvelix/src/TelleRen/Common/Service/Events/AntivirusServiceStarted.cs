namespace TelleRen.Common.Service.Events;

/// <summary>
/// Published when the antivirus service writes its start event to the Windows Application log.
/// </summary>
public record AntivirusServiceStarted;
