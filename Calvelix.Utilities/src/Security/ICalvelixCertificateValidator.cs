namespace Calvelix.Utilities.Security;

/// <summary>
/// Validates files and certificates signed by Calvelix.
/// </summary>
public interface ICalvelixCertificateValidator : ICertificateValidator
{
}
