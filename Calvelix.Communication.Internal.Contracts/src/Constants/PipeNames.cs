/*
 * Defines one shared constant used as the name of the WireGuard pipe.
 */
namespace Calvelix.Communication.Internal.Contracts.Constants;

public static class PipeNames
{
    public const string WireguardPipeName = "CalvelixWireguardPipe";
}
