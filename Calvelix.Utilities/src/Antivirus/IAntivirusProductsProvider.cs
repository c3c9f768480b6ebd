/*
 * Contract met by the WMI-backed and fake providers: current and leftover antivirus products.
 */
using System.Collections.Generic;

namespace Calvelix.Utilities.Antivirus
{
	public interface IAntivirusProductsProvider
	{
		ICollection<AntivirusProduct> GetAntivirusProducts();
		ICollection<AntivirusProduct> GetLeftoverAntivirusProducts();
	}
}
