/*
 * Async contract to read and record whether multi-hop has been initialized; saving takes no
 * argument.
 */
namespace Calvelix.Domain.Settings.Interfaces;

public interface IMultiHopSettings
{
    Task<bool> GetIsMultiHopInitialized();
    Task SaveIsMultiHopInitialized();
}
