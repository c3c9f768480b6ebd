/*
 * Standard numeric DNS record type codes for A, CNAME and TXT.
 */
namespace Calvelix.Infrastructure.Networking.DnsService.Resolvers;

public static class DnsRecordType
{
    public const int A = 1;
    public const int CName = 5;
    public const int Txt = 16;
}
