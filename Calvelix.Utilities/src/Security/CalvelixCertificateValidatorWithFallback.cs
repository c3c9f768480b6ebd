/*
 * Tries the current validator first, and its success ends the check. Otherwise the obsolete
 * validator decides. When only the obsolete one accepts, the error callback is told that the
 * current check failed, yet the result is still true.
 */
using System.Security.Cryptography.X509Certificates;
using Calvelix.Utilities.Security.Exceptions;

namespace Calvelix.Utilities.Security;

public class CalvelixCertificateValidatorWithFallback : ICalvelixCertificateValidator
{
	private readonly ICalvelixCertificateValidator _calvelixCertificateValidator;
	private readonly ICalvelixCertificateValidator _calvelixCertificateValidatorObsolete;
	private readonly IErrorCallbacks _errorCallbacks;

	public CalvelixCertificateValidatorWithFallback(
		ICalvelixCertificateValidator calvelixCertificateValidator,
		ICalvelixCertificateValidator calvelixCertificateValidatorObsolete,
		IErrorCallbacks errorCallbacks)
	{
		_calvelixCertificateValidator = calvelixCertificateValidator;
		_calvelixCertificateValidatorObsolete = calvelixCertificateValidatorObsolete;
		_errorCallbacks = errorCallbacks;
	}

	/// <summary>
	/// Throws CertificateValidationException when ValidateFile returns false even after the
	/// fallback.
	/// </summary>
	public Task EnsureValid(string filePath)
	{
		if (!ValidateFile(filePath))
			throw new CertificateValidationException("File " + filePath + " certificate validation failed");

		return Task.CompletedTask;
	}

	public bool ValidateFile(string filePath)
	{
		if (_calvelixCertificateValidator.ValidateFile(filePath))
			return true;

		if (!_calvelixCertificateValidatorObsolete.ValidateFile(filePath)) 
			return false;

		// Reached only when the current validator rejected the file and the obsolete one accepted
		// it; the report does not change the true result.
		_errorCallbacks.OnError("New certificate validation failed on file: " + filePath);
		return true;
	}

	public bool IsValid(X509Certificate? certificate)
	{
		if (_calvelixCertificateValidator.IsValid(certificate))
			return true;

		if (!_calvelixCertificateValidatorObsolete.IsValid(certificate)) 
			return false;

		_errorCallbacks.OnError("New certificate validation failed");
		return true;
	}
}
