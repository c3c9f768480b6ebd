/*
 * Reads the license status and drives license updates; StartLicenseUpdate takes a license path and
 * a license type.
 */
using Calvelix.AntivirusService.Contracts.License.Models;
using Calvelix.AntivirusService.Contracts.License.Responses;
using FluentResults;

namespace Calvelix.Infrastructure.Antivirus.Clients;

public interface ILicenseClient
{
    Task<Result<LicenseStatusResponse>> GetLicenseStatus();
    Task<Result> StartLicenseUpdate(string licensePath, LicenseType licenseType);
    Task<Result> FailLicenseUpdate();
}
