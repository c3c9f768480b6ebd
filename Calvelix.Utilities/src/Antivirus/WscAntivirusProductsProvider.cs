/*
 * Lists antivirus products registered in the WMI SecurityCenter2 namespace and drops ignored
 * names. It then splits the rest by whether the executable path exists on disk. Each public method
 * runs a fresh query, so the two results can disagree if products change between calls.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;

namespace Calvelix.Utilities.Antivirus
{
	public class WscAntivirusProductsProvider : IAntivirusProductsProvider
	{
		/// <summary>
		/// Matching ignores case, so a display name of "windows defender" is also skipped.
		/// </summary>
		private static readonly ISet<string> ProductsToIgnore = new HashSet<string>(System.StringComparer.InvariantCultureIgnoreCase)
		{
			"Calvelix",
			"Windows Defender"
		};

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
			using (var searcher = GetAntivirusProductsSearcher())
			{
				// ToArray reads all results before the using block disposes the searcher.
				return searcher
					.Get()
					.OfType<ManagementBaseObject>()
					.Select(MapToAntivirusProduct)
					.ToArray();
			}
		}

		private static bool ShouldIncludeProduct(AntivirusProduct product)
		{
			return !ProductsToIgnore.Contains(product.Name);
		}

		private static bool IsLeftover(AntivirusProduct product)
		{
			// A null or empty path, or one naming a missing file, marks the product as leftover.
			return
				string.IsNullOrEmpty(product.PathToExe) ||
				!File.Exists(product.PathToExe);
		}

		private static ManagementObjectSearcher GetAntivirusProductsSearcher()
		{
			return new ManagementObjectSearcher(
				"root\\SecurityCenter2",
				"SELECT * FROM AntiVirusProduct"
			);
		}

		private static AntivirusProduct MapToAntivirusProduct(ManagementBaseObject managementObject)
		{
			string name = managementObject["displayName"] as string;
			string pathToExe = managementObject["pathToSignedProductExe"] as string;

			// For some reason always prefixed by "\?\"...
			pathToExe = pathToExe?.TrimStart('\\', '?');

			return new AntivirusProduct(name, pathToExe);
		}
	}
}
