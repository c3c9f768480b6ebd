/*
 * Enabled state reported in an SDN status reply. Unknown is the default value.
 */
namespace Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract.Models;

public enum StatusReplyStatus
{
    Unknown,
    Enabled,
    Disabled
}
