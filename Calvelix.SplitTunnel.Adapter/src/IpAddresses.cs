/*
 * Pairs the main and tunnel adapter addresses parsed from the command line.
 */
using Calvelix.SplitTunnel.Models;

namespace Calvelix.SplitTunnel.Adapter;

internal sealed record IpAddresses(AdapterIpAddress MainAdapterIpAddress, AdapterIpAddress TunnelAdapterIpAddress);
