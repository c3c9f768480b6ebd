/*
 * Reads antivirus registrations from the WMI class AntiVirusProduct in root\SecurityCenter2 and
 * splits them into present and leftover products. Each public call runs a fresh query and maps
 * every instance by display name and signed-exe path. It then drops names listed in
 * IgnoredProductNames and partitions on whether that path is an existing file. Two calls are
 * therefore separate snapshots, and a failed query looks the same as having no products.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FluentResults;
using Microsoft.Management.Infrastructure;
using Calvelix.Utilities.Antivirus.AntivirusProductDetection.Options;
using Calvelix.Utilities.Cim;

namespace Calvelix.Utilities.Antivirus.AntivirusProductDetection.Providers;

using Calvelix.Utilities.Antivirus.AntivirusProductDetection.Models;

public class WscAntivirusProductsProvider : IAntivirusProductsProvider
{
    private readonly AntivirusProductDetectionOptions _options;

    public WscAntivirusProductsProvider(AntivirusProductDetectionOptions options)
    {
        _options = options;
    }

    public ICollection<AntivirusProduct> GetAntivirusProducts()
    {
        return GetAllAntivirusProducts()
            .Where(ShouldIncludeProduct)
            .Where(p => !IsLeftover(p))
            .ToArray();
    }

    public ICollection<AntivirusProduct> GetLeftoverAntivirusProducts()
    {
        return GetAllAntivirusProducts()
            .Where(ShouldIncludeProduct)
            .Where(IsLeftover)
            .ToArray();
    }

    private static IEnumerable<AntivirusProduct> GetAllAntivirusProducts()
    {
        // https://docs.microsoft.com/en-us/windows/win32/secprov/antivirusproduct
        const string wmiNamespace = @"root\SecurityCenter2";
        const string query = "SELECT * FROM AntiVirusProduct";
        // GetValueOrDefault turns a failed query into an empty array, and ToArray materializes the
        // mapping so each instance is read once.
        return CimInstanceProvider.GetCimInstances(wmiNamespace, query)
            .Map(x => x.Select(MapToAntivirusProduct))
            .GetValueOrDefault(Array.Empty<AntivirusProduct>())
            .ToArray();
    }

    private bool ShouldIncludeProduct(AntivirusProduct product)
    {
        // Uses the configured collection's own Contains, so matching follows that collection's
        // comparison; a null name is looked up as well.
        return !_options.IgnoredProductNames.Contains(product.Name);
    }

    private static bool IsLeftover(AntivirusProduct product)
    {
        var path = product.PathToExe;
        // A product whose path is null, empty or not an existing file counts as leftover, so
        // GetAntivirusProducts never returns a product without a recorded path.
        return string.IsNullOrEmpty(path)
            || !File.Exists(path);
    }

    private static AntivirusProduct MapToAntivirusProduct(CimInstance instanceObject)
    {
        // Name and path become null when the property lookup yields null or a non-string value.
        var name = instanceObject.CimInstanceProperties["displayName"]?.Value as string;
        var pathToExe = instanceObject.CimInstanceProperties["pathToSignedProductExe"]?.Value as string;
        if (pathToExe != null)
        {
            // Strips every leading backslash and question mark, so "\\?\C:\a.exe" becomes
            // "C:\a.exe" before File.Exists checks it.
            pathToExe = pathToExe.TrimStart('\\', '?');
        }

        return new AntivirusProduct(name, pathToExe);
    }
}
