/*
 * Decides whether files carry a signature from one specific organisation. A file passes when the
 * Windows trust check succeeds and at least one of its base certificates has a subject
 * organisation line that starts with a fixed prefix. ValidateFiles sends each path to EnsureValid,
 * which turns a false result from ValidateFile into an exception. ValidateFile asks the
 * extended-validation validator first for the trust status, then for the certificates, and hands
 * each certificate to IsValid.
 */
using System.Threading.Tasks;
using NLog;
using Calvelix.Utilities.FileSystem;
using Calvelix.Utilities.Logging;
using Calvelix.Utilities.Security.Exceptions;
using Calvelix.Utilities.Security.WinTrust.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Calvelix.Utilities.Security;

public class DalrotiaCertificateValidator : IDalrotiaCertificateValidator, ICertificateValidator
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger().WithRepeatedFilter();

    private readonly IExtendedValidationCertificateValidator _extendedValidationCertificateValidator;
    private readonly IFileSystemService _fileSystemService;

    public DalrotiaCertificateValidator(
        IExtendedValidationCertificateValidator extendedValidationCertificateValidator,
        IFileSystemService fileSystemService)
    {
        _extendedValidationCertificateValidator = extendedValidationCertificateValidator;
        _fileSystemService = fileSystemService;
    }

    /// <summary>
    /// The method is not async, so a failure throws at the call instead of returning a faulted
    /// task; ValidateFiles relies on this to catch it without awaiting.
    /// </summary>
    public Task EnsureValid(string filePath)
    {
        if (!ValidateFile(filePath))
        {
            throw new CertificateValidationException($"File {filePath} certificate validation failed");
        }

        return Task.CompletedTask;
    }

    public IEnumerable<string> ValidateFiles(IEnumerable<string> filesToValidateStrings)
    {
        var unverifiedFiles = new List<string>();
            
        foreach (var nativeLibrary in filesToValidateStrings)
        {
            try
            {
                // Missing paths are skipped and not reported, so the result lists only existing
                // files that failed.
                if (!_fileSystemService.FileExists(nativeLibrary))
                {
                    continue;
                }

                // Any exception in this block, including one from the existence check, adds the
                // path to the unverified list, and the loop moves on to the next path.
                EnsureValid(nativeLibrary);
            }
            catch
            {
                _logger.Error("Unverified library: " + nativeLibrary);
                unverifiedFiles.Add(nativeLibrary);
            }
        }

        return unverifiedFiles;
    }

    public bool ValidateFile(string filePath)
    {
        try
        {
            // A bad trust status returns false before any certificate is read, so an unsigned or
            // untrusted file never reaches the subject check.
            if (_extendedValidationCertificateValidator.GetSignatureVerificationStatus(filePath) !=
                SignatureVerificationResult.Success)
            {
                _logger.Info($"Failed to verify file: {filePath}.");
                return false;
            }

            var certificates = _extendedValidationCertificateValidator.GetBaseCertificates(filePath);

            if (certificates != null && certificates.Length > 0)
            {
                // One matching certificate is enough: with three base certificates where only the
                // second has the organisation line, the file still passes.
                return certificates.Any(IsValid);
            }

            _logger.Info($"Failed to get base certificates from the file.");
            return false;
        }
        catch (Exception ex)
        {
            _logger.Error(ex, $"Certificate validation failed. Couldn't get file certificate from '{filePath ?? "NULL"}'");
            return false;
        }
    }

    public bool IsValid(X509Certificate certificate)
    {
        _logger.Info("Validating certificate");
        if (certificate == null) return false;

        try
        {
            // Copying into X509Certificate2 gives access to SubjectName; if the copy fails, the
            // error is logged and the certificate counts as invalid.
            return IsSubjectValid(new X509Certificate2(certificate));
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "Certificate validation failed.");
            return false;
        }
    }

    /// <summary>
    /// The subject's organisation field must begin with this name; the signer's legal form
    /// ("&amp; Co. KG") may follow it.
    /// </summary>
    private static bool IsSubjectValid(X509Certificate2 certificate2) => certificate2.SubjectName.Decode(X500DistinguishedNameFlags.UseNewLines).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Any(rdn => rdn.Trim().StartsWith("O=Dalrotia Operations GmbH", StringComparison.OrdinalIgnoreCase));
}
