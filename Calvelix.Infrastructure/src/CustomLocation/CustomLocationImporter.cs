using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FluentResults;
using Calvelix.Domain.CustomLocation;
using Calvelix.Infrastructure.CustomLocation.Repository;

namespace Calvelix.Infrastructure.CustomLocation;

/// <summary>
/// Imports a WireGuard configuration file (.conf) as a custom location named after the file. The
/// [Interface] section gives Address, PrivateKey and DNS; the [Peer] section gives PublicKey,
/// AllowedIPs and Endpoint, whose host becomes the server address.
/// </summary>
public class CustomLocationImporter : ICustomLocationImporter
{
    private readonly ICustomLocationRepository _repository;

    public CustomLocationImporter(ICustomLocationRepository repository)
    {
        _repository = repository;
    }

    public async Task<Result<CustomLocationMetadata>> ImportConfig(string filePath)
    {
        string[] lines;
        try
        {
            lines = await File.ReadAllLinesAsync(filePath);
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException or ArgumentException or NotSupportedException)
        {
            return Result.Fail(new ExceptionalError($"Could not read '{filePath}'.", e));
        }

        var config = Parse(lines);
        // DNS and AllowedIPs are optional and default to empty strings further down.
        var missing = new[] { "Interface.Address", "Interface.PrivateKey", "Peer.PublicKey", "Peer.Endpoint" }
            .Where(key => !config.ContainsKey(key))
            .ToList();
        if (missing.Count > 0)
        {
            return Result.Fail($"The configuration lacks {string.Join(", ", missing)}.");
        }

        var endpoint = config["Peer.Endpoint"];
        var serverAddress = GetHost(endpoint);
        if (string.IsNullOrEmpty(serverAddress))
        {
            return Result.Fail($"The endpoint '{endpoint}' has no host.");
        }

        var name = Path.GetFileNameWithoutExtension(filePath);
        // Compared with ==, so names that differ only in case are counted separately. With two
        // saved "office" entries, the next import gets index 2.
        var sameNameCount = (await _repository.GetLocationsMetadata()).Count(l => l.Name == name);

        var metadata = new CustomLocationMetadata(
            Guid.NewGuid(),
            name,
            sameNameCount,
            config["Interface.Address"],
            config["Interface.PrivateKey"],
            config.GetValueOrDefault("Interface.DNS", string.Empty),
            config["Peer.PublicKey"],
            config.GetValueOrDefault("Peer.AllowedIPs", string.Empty),
            endpoint,
            serverAddress);

        await _repository.SaveLocation(metadata);
        return Result.Ok(metadata);
    }

    /// <summary>
    /// Keys are "Section.Key"; section and key names compare case-insensitively, '#' starts a
    /// comment, and a key given twice keeps its last value.
    /// </summary>
    private static Dictionary<string, string> Parse(IEnumerable<string> lines)
    {
        var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        // Lines before the first section header are stored as ".Key", so they never satisfy the
        // required keys.
        var section = string.Empty;
        foreach (var rawLine in lines)
        {
            // '#' cuts the rest of the line wherever it appears, including inside a value.
            var line = rawLine.Split('#')[0].Trim();
            if (line.Length == 0)
            {
                continue;
            }

            if (line.StartsWith('[') && line.EndsWith(']'))
            {
                section = line[1..^1].Trim();
                continue;
            }

            var separator = line.IndexOf('=');
            // separator > 0 skips lines with no '=' and lines with an empty key. The split is at
            // the first '=', so "PrivateKey = abc=" keeps "abc=".
            if (separator > 0)
            {
                values[$"{section}.{line[..separator].Trim()}"] = line[(separator + 1)..].Trim();
            }
        }

        return values;
    }

    /// <summary>
    /// "vpn.example.com:51820" gives "vpn.example.com" and "[2001:db8::1]:51820" gives "2001:db8::1".
    /// </summary>
    private static string GetHost(string endpoint)
    {
        if (endpoint.StartsWith('['))
        {
            var end = endpoint.IndexOf(']');
            // end > 1 rejects "[]" and an endpoint with no closing ']'.
            return end > 1 ? endpoint[1..end] : string.Empty;
        }

        var colon = endpoint.LastIndexOf(':');
        // A leading colon, as in ":51820", gives an empty host, which ImportConfig rejects.
        return colon >= 0 ? endpoint[..colon] : endpoint;
    }
}
