/*
 * Exception with no members, message or constructor of its own, so its type alone informs.
 */
namespace Calvelix.Service.Features.WebContentBlocker.Exceptions;

public class MissingIpv4DnsServerException : Exception
{
}
