/*
 * Carries validated inputs for enabling split tunneling: both adapter addresses, the split and
 * whitelisted application lists, and the IsReverse flag.
 */
using System.Collections.Generic;
using Calvelix.SplitTunnel.Models;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.Legacy;

namespace Calvelix.Service.Features.Bypasser.Splitting;

internal sealed record EnableSplitTunnelArguments(
    AdapterIpAddress MainAdapterIpAddress,
    AdapterIpAddress TunnelAdapterIpAddress,
    ApplicationsLists ApplicationsLists,
    bool IsReverse);

internal sealed record ApplicationsLists(
    IEnumerable<ApplicationInfo> SplitAppsApplicationInfo,
    IEnumerable<ApplicationInfo> WhitelistedAppsApplicationInfo);
