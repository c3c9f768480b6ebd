/*
 * Declares a single check of whether a named API is available.
 */
namespace Calvelix.WinRT.Abstractions.WindowsSettings.WindowsApiInformation
{
    public interface IApiInformationWrapper
    {
        bool IsApiAvailable(string apiName);
    }
}
