/*
 * Two-state switch; Enable is fixed at 0 and Disable follows it.
 */
namespace Calvelix.SplitTunnel.Adapter
{
    internal enum SplitTunnelAction
    {
        Enable = 0,
        /// <summary>
        /// Disable takes the implicit next value, 1.
        /// </summary>
        Disable
    }
}
