/*
 * Declares the possible status reply values, with Unknown as the zero default.
 */
namespace Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract.Models;

public enum StatusReplyStatus
{
    Unknown = 0,
    Enabled,
    Disabled
}
