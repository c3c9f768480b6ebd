/*
 * Queries the Windows Security Center WMI namespace for registered antivirus products, excludes
 * Defender names, and splits the rest into installed products and leftovers. NormalAvProducts runs
 * the query, and both public methods filter its result by whether each product's executable path
 * is empty or missing on disk.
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
    public WscAntivirusProductsProvider()
    {
    }

    private static readonly ISet<string> IgnoredAvNames = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase)
    {
      "Windows Defender",
      "Defender"
    };
    public ICollection<AntivirusProduct> GetAntivirusProducts()
      => NormalAvProducts().Where(product => !IgnoredAvNames.Contains(product.Name)).Where(a => !IsMissing(a)).ToArray();

    public ICollection<AntivirusProduct> GetLeftoverAntivirusProducts()
      => NormalAvProducts().Where(product => !IgnoredAvNames.Contains(product.Name)).Where(IsMissing).ToArray();

    private static IEnumerable<AntivirusProduct> NormalAvProducts()
    {
      using (var antiVirusProductQuery = AntiVirusProductQuery())
      {
        // ToArray forces the enumeration inside the using block, so no results are read after the
        // searcher is disposed.
        return antiVirusProductQuery.Get().OfType<ManagementBaseObject>().Select(item =>
        {
          string displayName = item["displayName"] as string, text = item["pathToSignedProductExe"] as string;
          // Leading backslashes and question marks are stripped, so "\\?\C:\av.exe" becomes
          // "C:\av.exe".
          return new AntivirusProduct(displayName, text == null ? null : text.TrimStart('\\', '?'));
        }).ToArray();
      }
    }

    private static bool IsMissing(AntivirusProduct product)
      => string.IsNullOrEmpty(product.PathToExe) || !File.Exists(product.PathToExe);

    private static ManagementObjectSearcher AntiVirusProductQuery()
      => new ManagementObjectSearcher("\\\\.\\ROOT\\SecurityCenter2", "SELECT * FROM AntiVirusProduct");
  }
}
