namespace Calvelix.Service.Features.VpnConnection.Exceptions;

/// <summary>
/// Run in case an invalid Multihop Exit is provided
/// </summary>
public class ExitLocationUnsupported : Exception
{
}
