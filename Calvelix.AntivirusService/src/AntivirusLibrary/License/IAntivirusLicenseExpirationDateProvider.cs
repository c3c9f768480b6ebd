/*
 * Reads the license expiration date, which the nullable return allows to be absent.
 */
using System;

namespace Calvelix.AntivirusLibrary.License
{
    public interface IAntivirusLicenseExpirationDateProvider
    {
        DateTime? GetExpirationDate();
    }
}
