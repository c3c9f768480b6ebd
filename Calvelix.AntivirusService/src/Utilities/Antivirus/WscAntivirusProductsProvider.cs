/*
 * Lists antivirus products registered with Windows Security Center by querying WMI, and drops the
 * names in the exclusion set. It then splits the rest by whether their executable is on disk.
 * GetAntivirusProducts keeps products whose file exists. GetLeftoverAntivirusProducts keeps those
 * whose path is empty or whose file is missing, so the two results never overlap for the same
 * query. Each public call runs a new query.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;

namespace Calvelix.Utilities.Antivirus
{
    public class WscAntivirusProductsProvider : IAntivirusProductsProvider
    {
        /// <summary>
        /// Names are matched whole and case-insensitively, so "windows defender" is excluded but
        /// "Windows Defender Antivirus" is not.
        /// </summary>
        private static readonly ISet<string> ProductsToFilter = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase)
        {
            "Windows Defender",
            "ESET NOD32"
        };

        public ICollection<AntivirusProduct> GetAntivirusProducts()
        {
            return GetRegisteredProducts()
                .Where(FilterOutProducts)
                .Where(product => !IsExeFileMissing(product))
                .ToArray();
        }

        public ICollection<AntivirusProduct> GetLeftoverAntivirusProducts()
        {
            return GetRegisteredProducts()
                .Where(FilterOutProducts)
                .Where(IsExeFileMissing)
                .ToArray();
        }

        private static IEnumerable<AntivirusProduct> GetRegisteredProducts()
        {
            using (var managementObjectSearcher = CreateManagementObjectSearcher())
            {
                // ToArray runs the query before the searcher is disposed at the end of the using
                // block.
                return managementObjectSearcher.Get()
                    .OfType<ManagementBaseObject>()
                    .Select(CreateAntivirusProduct)
                    .ToArray();
            }
        }

        /// <summary>
        /// Returns true to keep the product, so it is used directly as a Where predicate.
        /// </summary>
        private static bool FilterOutProducts(AntivirusProduct product)
        {
            return !ProductsToFilter.Contains(product.Name);
        }

        private static bool IsExeFileMissing(AntivirusProduct product)
        {
            // A null or empty path counts as missing, which puts such products in the leftover
            // list.
            return string.IsNullOrEmpty(product.PathToExe)
                   || !File.Exists(product.PathToExe);
        }

        private static ManagementObjectSearcher CreateManagementObjectSearcher()
        {
            return new ManagementObjectSearcher("root\\SecurityCenter2", "SELECT * FROM AntiVirusProduct");
        }

        private static AntivirusProduct CreateAntivirusProduct(ManagementBaseObject baseObj)
        {
            var name = baseObj["displayName"] as string;
            // Leading backslashes and question marks are stripped, so "\\?\C:\av.exe" becomes
            // "C:\av.exe"; a missing or non-string value stays null.
            var pathToExe = (baseObj["pathToSignedProductExe"] as string)?.TrimStart('\\', '?');

            return new AntivirusProduct(name, pathToExe);
        }
    }
}
