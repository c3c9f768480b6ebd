using System;

namespace Calvelix.AntivirusLibrary.License
{
    /// <summary>
    /// Provide license expiration date.
    /// Never use this interface directly to determine whether license is expired.
    /// Instead, use <see cref="IAntivirusLicenseExpirationInfoProvider"/>
    /// </summary>
    public interface IAntivirusLicenseExpirationDateProvider
    {
        /// <summary>
        /// Returns <c>null</c> if license is not initialized or there is an error while getting
        /// a license.
        /// </summary>
        DateTime? GetExpirationDate();
    }
    
    /// <summary>
    /// Provide license expiration info. In case if provided info is unknown
    /// (by various reasons - license is not initialized yet etc.) last known expiration date will be used.
    /// Minimum date will be used if unknown expiration date is not known at all.
    /// </summary>
    public interface IAntivirusLicenseExpirationInfoProvider
    {
        /// <summary>
        /// Returns <c>true</c> if license has already expired.
        /// Otherwise <c>false</c>
        /// </summary>
        bool IsExpired();
        
        /// <summary>
        /// Returns <c>true</c> if license is valid period is ended or expiration is soon by license extension time.
        /// (which by default is about a month) 
        /// </summary>
        bool IsExpiring();

        /// <summary>
        /// Returns days until license will be expired.
        /// Each not full day is counted as a separate day. I.e. you have a day, one hour,
        /// then the response will be <c>2</c>
        /// </summary>
        uint GetDaysUntilExpiration();
    }
}
