using System.Collections.Generic;
using Calvelix.Utilities.Antivirus.AntivirusProductDetection.Models;

namespace Calvelix.Utilities.Antivirus.AntivirusProductDetection.Providers;

public interface IAntivirusProductsProvider
{
    ICollection<AntivirusProduct> GetAntivirusProducts();

    /// <summary>
    /// Products still registered whose program file is unset or missing.
    /// </summary>
    ICollection<AntivirusProduct> GetLeftoverAntivirusProducts();
}
