/*
 * Reports every named API as unavailable, whatever name is passed, including null.
 */
namespace Calvelix.WinRT.Abstractions.WindowsSettings.WindowsApiInformation
{
    public class FakeApiInformationWrapper : IApiInformationWrapper
    {
        public bool IsApiAvailable(string apiName)
        {
            return false;
        }
    }
}
