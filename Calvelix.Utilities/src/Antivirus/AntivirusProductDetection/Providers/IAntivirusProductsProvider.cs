/*
 * Declares two queries that return antivirus product collections, one for active products and one
 * for leftover entries.
 */
using System.Collections.Generic;

namespace Calvelix.Utilities.Antivirus.AntivirusProductDetection.Providers;

using Calvelix.Utilities.Antivirus.AntivirusProductDetection.Models;

public interface IAntivirusProductsProvider
{
    ICollection<AntivirusProduct> GetAntivirusProducts();

    ICollection<AntivirusProduct> GetLeftoverAntivirusProducts();
}
