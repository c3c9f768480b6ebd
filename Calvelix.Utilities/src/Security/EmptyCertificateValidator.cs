/*
 * Replaces real certificate checks by accepting everything: each validation method logs a warning
 * and reports success, and EnsureValid never throws. The constructor also logs a warning, so the
 * logs show when this class is used.
 */
using System.Threading.Tasks;
using NLog;
using Calvelix.Utilities.Logging;
using System.Security.Cryptography.X509Certificates;

namespace Calvelix.Utilities.Security;

public class EmptyCertificateValidator : IDalrotiaCertificateValidator, ICertificateValidator, ICalvelixCertificateValidator
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger().WithRepeatedFilter();

    public EmptyCertificateValidator()
    {
        _logger.Warn("Creating fake certificate validator");
    }

    public Task EnsureValid(string filePath)
    {
        IgnoreValidation();

        return Task.CompletedTask;
    }

    public bool ValidateFile(string filePath) => IgnoreValidation();

    public bool IsValid(X509Certificate certificate) => IgnoreValidation();

    private static bool IgnoreValidation()
    {
        _logger.Warn("Certificate will not be validated");

        return true;
    }
}
