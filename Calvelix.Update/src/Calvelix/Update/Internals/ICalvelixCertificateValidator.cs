/*
 * Contract for the signing-certificate check; true means the setup file is acceptable.
 */
namespace Calvelix.Update.Internals
{
    internal interface ICalvelixCertificateValidator
    {
        bool IsValidCalvelixCodeSigningEvCertificate(string setupFile);
    }
}
