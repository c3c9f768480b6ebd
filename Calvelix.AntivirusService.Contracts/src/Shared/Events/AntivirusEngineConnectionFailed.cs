/*
 * An empty class, so receivers learn nothing beyond its type arriving.
 */
namespace Calvelix.AntivirusService.Contracts.Shared.Events;

public class AntivirusEngineConnectionFailed
{
    
}
