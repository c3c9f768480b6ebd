using System.Collections.Generic;

namespace Calvelix.Utilities.Antivirus
{
    public interface IAntivirusProductsProvider
    {
        ICollection<AntivirusProduct> GetAntivirusProducts();

        /// <summary>
        /// Attempts to get leftover antivirus products that are no longer installed.
        /// Does not guarantee that products will be found - they might not be leftover products or the relevant data may be gone.
        /// </summary>
        ICollection<AntivirusProduct> GetLeftoverAntivirusProducts();
    }
}
