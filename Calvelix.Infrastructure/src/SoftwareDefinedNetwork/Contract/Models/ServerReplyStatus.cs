/*
 * Outcome of an SDN server reply. Unknown is the default zero value.
 */
namespace Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract.Models;

public enum ServerReplyStatus
{
    Unknown,
    Success,
    Failure,
    NotModified
}
