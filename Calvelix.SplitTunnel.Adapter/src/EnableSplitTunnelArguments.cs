/*
 * Carries the parsed enable-command inputs from argument validation into the split-tunnel call.
 */
namespace Calvelix.SplitTunnel.Adapter;

internal sealed record EnableSplitTunnelArguments(IpAddresses IpAddresses, ApplicationsLists ApplicationsLists, bool IsReverse);
