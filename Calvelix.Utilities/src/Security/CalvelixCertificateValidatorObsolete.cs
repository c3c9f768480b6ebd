/*
 * Decides whether a file's signature is acceptable. The injected extended-validation validator
 * first checks the signature status and then supplies the file's base certificates. Each
 * certificate must pass that validator's extended-validation check and also IsValid, which matches
 * hard-coded thumbprint and serial fragments, subject text and expiry. Failures and exceptions are
 * logged and become false; only EnsureValid throws.
 */
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using NLog;
using Calvelix.Utilities.Logging;
using Calvelix.Utilities.Security.Exceptions;
using Calvelix.Utilities.Security.WinTrust.Enums;

namespace Calvelix.Utilities.Security;

public class CalvelixCertificateValidatorObsolete : ICalvelixCertificateValidator
{
	private const string IssuerOid = "2.5.4.15";
	private const string CertificateName = "Calvelix B.V.";
	private readonly IExtendedValidationCertificateValidator _extendedValidationCertificateValidator;
	private static readonly ILogger _logger = LogManager.GetCurrentClassLogger().WithRepeatedFilter();

	/// <summary>
	/// Each pair holds a thumbprint fragment and then a serial fragment. IsValid checks thumbprint
	/// and serial separately, each against either pair, as case-insensitive substrings.
	/// </summary>
	private readonly (string, string) _cert1 = ("1d4dc49c6db70524db645b7bea3c30767fbd64b6",
		"0d6b55f42eba5fb8338de1c8");

	private readonly (string, string) _cert2 = ("713abe98fdf6289da4cff98333ff73a6555f6e02",
		"595bbf7a509df5b8b36fcf2d");

	public CalvelixCertificateValidatorObsolete(IExtendedValidationCertificateValidator extendedValidationCertificateValidator)
	{
		_extendedValidationCertificateValidator = extendedValidationCertificateValidator;
	}

	/// <summary>
	/// Work is synchronous, so a false ValidateFile result throws and a true one returns an already
	/// completed task.
	/// </summary>
	public Task EnsureValid(string filePath)
	{
		if (!ValidateFile(filePath))
			throw new CertificateValidationException("File " + filePath + " certificate validation failed");

		return Task.CompletedTask;
	}

	public bool ValidateFile(string filePath)
	{
		try
		{
			var signatureStatus = _extendedValidationCertificateValidator.GetSignatureVerificationStatus(filePath);

			// Any status other than Success returns false before certificates are read.
			if (signatureStatus != SignatureVerificationResult.Success)
			{
				_logger.Info($"Failed to verify file: {filePath}.");
				return false;
			}

			var baseCertificates = _extendedValidationCertificateValidator.GetBaseCertificates(filePath);

			if (baseCertificates != null &&
			    baseCertificates.Length > 0)
			{
				// Any returns true at the first certificate that passes both checks; IsValid runs
				// only after that certificate's extended-validation check passes.
				return baseCertificates.Any(x => 
					_extendedValidationCertificateValidator.IsCodeSigningCertificateWithExtendedValidation(
						x, IssuerOid) && 
					IsValid(x));
			}

			// Reached when the certificate list is null or empty.
			_logger.Info("Failed to get base certificates from the file.");
			return false;
		}
		catch (Exception e)
		{
			_logger.Error(e, "Certificate validation failed. Couldn't get file certificate from '" + (filePath ?? "NULL") + "'");
			return false;
		}
	}

	public bool IsValid(X509Certificate? certificate)
	{
		if (certificate == null)
			return false;

		try
		{
			// A failure while copying the certificate is caught below and gives false.
			var x509Cert = new X509Certificate2(certificate);

			var isValidThumbprint =
				x509Cert.Thumbprint.Contains(_cert1.Item1, StringComparison.OrdinalIgnoreCase) ||
				x509Cert.Thumbprint.Contains(_cert2.Item1, StringComparison.OrdinalIgnoreCase);

			var isValidSubject =
				x509Cert.Subject.Contains(CertificateName, StringComparison.OrdinalIgnoreCase) &&
				x509Cert.Subject.Contains("1.3.6.1.4.1.311.60.2.1.3", StringComparison.OrdinalIgnoreCase);

			var isValidSerial =
				x509Cert.SerialNumber.Contains(_cert1.Item2, StringComparison.OrdinalIgnoreCase) ||
				x509Cert.SerialNumber.Contains(_cert2.Item2, StringComparison.OrdinalIgnoreCase);

			// All four checks must hold; an expired certificate fails even when its thumbprint and
			// serial match.
			var result = isValidThumbprint &&
			             isValidSubject &&
			             isValidSerial &&
			             x509Cert.NotAfter > DateTime.Now;

			_logger.Info($"Certificate validation result: {result}");

			return result;
		}
		catch (Exception e)
		{
			_logger.Error(e, "Certificate validation failed.");
			return false;
		}
	}
}
