namespace Calvelix.Utilities.Security;

/// <summary>
/// Validates files and certificates signed by the antivirus engine vendor (Dalrotia).
/// </summary>
public interface IDalrotiaCertificateValidator : ICertificateValidator
{
}
