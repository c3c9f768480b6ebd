using System;
using System.Threading.Tasks;

namespace TelleRen.Core.EndPointProtection.Clients;

/// <summary>
/// Read-only: nothing here changes the engine.
/// </summary>
public interface IProductInformationClient
{
    Task<Version> GetEppVersion();
    Task<Version> GetEngineVersion();
    Task<Version> GetVdfVersion();
    Task<DateTime> GetVdfReleaseDate();
    Task<DateTime> GetEngineReleaseDate();
}
