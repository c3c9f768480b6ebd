using System;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Calvelix.Utilities.Parsing;

namespace Calvelix.Utilities;

public static class StringExtensions
{
    /// <summary>
    /// Splits at the first separator only: one part when there is none, else two.
    /// </summary>
    public static string[] SplitOnFirst(this string value, char separator) =>
        value.Split(separator, 2);

    /// <summary>
    /// The first two characters, so that a logged host or domain name is not written out whole.
    /// </summary>
    public static string GetFirstTwoSymbols(this string value) =>
        value.Length <= 2 ? value : value[..2];

    public static bool StartsWithIgnoreCase(this string value, string prefix) =>
        value.StartsWith(prefix, StringComparison.OrdinalIgnoreCase);

    public static bool EndsWithIgnoreCase(this string value, string suffix) =>
        value.EndsWith(suffix, StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Ordinal and case-sensitive, as string.StartsWith with StringComparison.Ordinal.
    /// </summary>
    public static bool StartsWithAny(this string value, params string[] prefixes) =>
        prefixes.Any(prefix => value.StartsWith(prefix, StringComparison.Ordinal));

    /// <summary>
    /// Removes prefix once from the start of value; a value that does not start with it comes back
    /// unchanged.
    /// </summary>
    public static string TrimStart(this string value, string prefix, StringComparison comparison = StringComparison.Ordinal) =>
        !string.IsNullOrEmpty(prefix) && value.StartsWith(prefix, comparison) ? value.Substring(prefix.Length) : value;

    /// <summary>
    /// True for a text that parses as an IPv4 or IPv6 address; null or empty gives false.
    /// </summary>
    public static bool IsIpAddress(this string? value) =>
        !string.IsNullOrWhiteSpace(value) && IPAddress.TryParse(value, out _);

    /// <summary>
    /// Removes every whitespace character; null stays null.
    /// </summary>
    public static string? RemoveWhitespace(this string? value) =>
        value is null ? null : Regex.Replace(value, RegexPatterns.WhiteSpacePattern, string.Empty);

    /// <summary>
    /// Compares ordinally, case-insensitively, after both sides lose their whitespace.
    /// </summary>
    public static bool EqualsIgnoringWhitespace(this string? value, string? other) =>
        string.Equals(value.RemoveWhitespace(), other.RemoveWhitespace(), StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// The prefix and the value when the value has text; an empty or null value gives an empty
    /// string, so no lone prefix is left behind.
    /// </summary>
    public static string WithPrefixIfNotEmpty(this string? value, string prefix) =>
        string.IsNullOrEmpty(value) ? string.Empty : prefix + value;
}
