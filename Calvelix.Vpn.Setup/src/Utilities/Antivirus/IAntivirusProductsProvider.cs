/*
 * Declares two collections of AntivirusProduct: current products and leftover ones.
 */
namespace Calvelix.Utilities.Antivirus;

public interface IAntivirusProductsProvider
{
    ICollection<AntivirusProduct> GetAntivirusProducts();

    ICollection<AntivirusProduct> GetLeftoverAntivirusProducts();
}
