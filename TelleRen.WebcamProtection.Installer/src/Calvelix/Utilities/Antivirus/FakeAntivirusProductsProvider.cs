/*
 * Test double that returns fixed product lists built from named constants.
 */
using System.Collections.Generic;
using static Calvelix.Utilities.Constants.WebcamProtectionConstants;

namespace Calvelix.Utilities.Antivirus
{
    public class FakeAntivirusProductsProvider : IAntivirusProductsProvider
    {
        private int _invocations;

        public ICollection<AntivirusProduct> GetAntivirusProducts()
        {
            // Counts calls: the first two return both products, and the third and later return an
            // empty list, since the count reaches 2 after the second call.
            if (_invocations > 1)
            {
                return new List<AntivirusProduct>();
            }

            _invocations++;
            return new[]
            {
                new AntivirusProduct(DiOptIn, PathToExeDir),
                new AntivirusProduct(KasperskyEndpointSecurity, PathToExeDir),
            };
        }

        /// <summary>
        /// Unlike the method above, this always returns the same two leftover products.
        /// </summary>
        public ICollection<AntivirusProduct> GetLeftoverAntivirusProducts()
        {
            return new[]
            {
                new AntivirusProduct(Avastmascot, PathToExeDir),
                new AntivirusProduct(Bdagent,PathToExeDir ),
            };
        }
    }
}
