/*
 * Context for leak protection reconfiguration: an array of allowed IP addresses.
 */
using System.Net;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.Common;

public interface ILeakProtectionReconfigurationSettings
{
    IPAddress[] Allowlist { get; }
}
