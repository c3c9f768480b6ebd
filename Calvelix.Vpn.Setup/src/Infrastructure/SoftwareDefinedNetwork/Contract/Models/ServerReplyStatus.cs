/*
 * Declares the possible reply outcomes, with Unknown as the zero default.
 */
namespace Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract.Models;

public enum ServerReplyStatus
{
    Unknown = 0,
    Success,
    Failure,
    NotModified
}
