/*
 * Asynchronous queries for the version numbers of the product, its engine and its VDF, and for the
 * engine and VDF release dates.
 */
namespace TelleRen.Core.Contracts.Common;

public interface IProductInformationProvider
{
    Task<Version> GetEppVersion();
    Task<Version> GetEngineVersion();
    Task<Version> GetVdfVersion();
    Task<DateTime> GetEngineReleaseDate();
    Task<DateTime> GetVdfReleaseDate();
}
