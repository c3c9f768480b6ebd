/*
 * Integer codes for the DNS A, CNAME and TXT record types, as numbered in the DNS standard.
 */
namespace Calvelix.Infrastructure.DnsService
{
    public static class DnsRecordType
    {
        public const int A = 1;
        public const int CName = 5;
        public const int Txt = 16;
    }
}
