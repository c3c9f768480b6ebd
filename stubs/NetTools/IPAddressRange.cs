// Stands in for the NetTools package (IPAddressRange), which is not served here.
// Only the members that the code calls: the (begin, end) constructor, Parse, Contains, and
// enumeration of the addresses in the range.
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Numerics;

namespace NetTools;

public class IPAddressRange : IEnumerable<IPAddress>
{
    public IPAddressRange(IPAddress begin, IPAddress end)
    {
        if (begin.AddressFamily != end.AddressFamily)
        {
            throw new ArgumentException("Begin and end must be of the same address family.");
        }

        if (ToNumber(begin) > ToNumber(end))
        {
            throw new ArgumentException("Begin must not be greater than end.");
        }

        Begin = begin;
        End = end;
    }

    public IPAddress Begin { get; }

    public IPAddress End { get; }

    /// <summary>
    /// Accepts "a.b.c.d", "a.b.c.d/24", "a.b.c.d/255.255.255.0" and "a.b.c.d-e.f.g.h" (IPv6 alike, prefix form).
    /// </summary>
    public static IPAddressRange Parse(string ipRangeString)
    {
        ArgumentNullException.ThrowIfNull(ipRangeString);
        var text = ipRangeString.Trim();

        var dash = text.IndexOf('-');
        if (dash >= 0)
        {
            return new IPAddressRange(IPAddress.Parse(text[..dash].Trim()), IPAddress.Parse(text[(dash + 1)..].Trim()));
        }

        var slash = text.IndexOf('/');
        if (slash < 0)
        {
            var single = IPAddress.Parse(text);
            return new IPAddressRange(single, single);
        }

        var baseAddress = IPAddress.Parse(text[..slash].Trim());
        var maskText = text[(slash + 1)..].Trim();
        var bits = AddressBits(baseAddress);
        int prefixLength = int.TryParse(maskText, out var prefix)
            ? prefix
            : PrefixLengthOfMask(IPAddress.Parse(maskText), bits);

        if (prefixLength < 0 || prefixLength > bits)
        {
            throw new FormatException($"Invalid prefix length in '{ipRangeString}'.");
        }

        var all = (BigInteger.One << bits) - 1;
        var mask = all ^ ((BigInteger.One << (bits - prefixLength)) - 1);
        var network = ToNumber(baseAddress) & mask;
        var broadcast = network | (all ^ mask);

        return new IPAddressRange(
            FromNumber(network, baseAddress.AddressFamily),
            FromNumber(broadcast, baseAddress.AddressFamily));
    }

    public bool Contains(IPAddress ipaddress)
    {
        if (ipaddress.AddressFamily != Begin.AddressFamily)
        {
            return false;
        }

        var value = ToNumber(ipaddress);
        return value >= ToNumber(Begin) && value <= ToNumber(End);
    }

    public IEnumerator<IPAddress> GetEnumerator()
    {
        var end = ToNumber(End);
        for (var value = ToNumber(Begin); value <= end; value++)
        {
            yield return FromNumber(value, Begin.AddressFamily);
        }
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    public override string ToString() => Equals(Begin, End) ? Begin.ToString() : $"{Begin}-{End}";

    private static int AddressBits(IPAddress address) =>
        address.AddressFamily == AddressFamily.InterNetworkV6 ? 128 : 32;

    private static int PrefixLengthOfMask(IPAddress mask, int bits)
    {
        var value = ToNumber(mask);
        var length = 0;
        for (var bit = bits - 1; bit >= 0 && !(value >> bit).IsEven; bit--)
        {
            length++;
        }

        // A mask must be contiguous ones followed by zeros.
        var expected = ((BigInteger.One << length) - 1) << (bits - length);
        if (value != expected)
        {
            throw new FormatException($"'{mask}' is not a valid subnet mask.");
        }

        return length;
    }

    private static BigInteger ToNumber(IPAddress address) =>
        new(address.GetAddressBytes(), isUnsigned: true, isBigEndian: true);

    private static IPAddress FromNumber(BigInteger value, AddressFamily family)
    {
        var size = family == AddressFamily.InterNetworkV6 ? 16 : 4;
        var raw = value.ToByteArray(isUnsigned: true, isBigEndian: true);
        var bytes = new byte[size];
        Array.Copy(raw, 0, bytes, size - raw.Length, raw.Length);
        return new IPAddress(bytes);
    }
}
