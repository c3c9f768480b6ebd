using System;
using System.Threading.Tasks;

namespace TelleRen.Core.EndPointProtection.Clients;

public interface ILicenseClient
{
    /// <summary>
    /// IsExpiring compares this date against the current UTC time.
    /// </summary>
    Task<DateTime> GetLicenseExpirationDate();
    Task UpdateLicense(string newLicensePath);
}
