/*
 * Groups the application entries to split and to whitelist for one enable request.
 */
using Calvelix.SplitTunnel.Models;

namespace Calvelix.SplitTunnel.Adapter;

internal sealed record ApplicationsLists(
  IEnumerable<ApplicationInfo> SplitAppsApplicationInfo,
  IEnumerable<ApplicationInfo> WhitelistedAppsApplicationInfo);
