using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Calvelix.Utilities.Security;
using Xunit;

namespace Calvelix.Utilities.Tests;

public class SecurityTests
{
    [Fact]
    public void WireGuard_keys_are_32_byte_Base64_pairs()
    {
        // Two pairs, so the last assert checks that a call never repeats an earlier private key.
        var (privateKey, publicKey) = KeyPairGenerator.GenerateWireguardKeys();
        var (otherPrivateKey, _) = KeyPairGenerator.GenerateWireguardKeys();

        // WireGuard uses 32-byte Curve25519 keys, 44 characters in Base64.
        Assert.Equal(32, Convert.FromBase64String(privateKey).Length);
        Assert.Equal(32, Convert.FromBase64String(publicKey).Length);
        Assert.NotEqual(privateKey, publicKey);
        Assert.NotEqual(privateKey, otherPrivateKey);
    }

    /// <summary>
    /// New valid: true, no error. Only obsolete valid: true, with one error reported. Neither:
    /// false, and nothing reported.
    /// </summary>
    [Theory]
    [InlineData(true, false, true, 0)]
    [InlineData(false, true, true, 1)]
    [InlineData(false, false, false, 0)]
    public void Fallback_validator_accepts_the_obsolete_certificate_and_reports_it(
        bool newValid, bool obsoleteValid, bool expected, int expectedErrors)
    {
        var errors = new ErrorCallbacks();
        var validator = new CalvelixCertificateValidatorWithFallback(
            new FixedValidator(newValid), new FixedValidator(obsoleteValid), errors);

        Assert.Equal(expected, validator.ValidateFile("setup.exe"));
        Assert.Equal(expectedErrors, errors.Count);
    }

    [Theory]
    [InlineData("CN=Dalrotia Operations GmbH & Co. KG, O=Dalrotia Operations GmbH & Co. KG", true)]
    [InlineData("CN=Other Signer, OU=Dalrotia Operations GmbH", false)]
    public void Dalrotia_validator_accepts_only_the_organisation_field(string subject, bool expected)
    {
        // A self-signed certificate passes in the first case, so the result rests on the subject,
        // not on a chain of trust.
        using var key = RSA.Create(2048);
        using var certificate = new CertificateRequest(subject, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
            .CreateSelfSigned(DateTimeOffset.UtcNow, DateTimeOffset.UtcNow.AddDays(1));

        // Both constructor arguments are null, so IsValid must not touch them.
        Assert.Equal(expected, new DalrotiaCertificateValidator(null!, null!).IsValid(certificate));
    }

    /// <summary>
    /// Validator that gives the same fixed answer to every check.
    /// </summary>
    private sealed class FixedValidator(bool valid) : ICalvelixCertificateValidator
    {
        public Task EnsureValid(string filePath) => Task.CompletedTask;
        public bool ValidateFile(string filePath) => valid;
        public bool IsValid(X509Certificate certificate) => valid;
    }

    /// <summary>
    /// Counts every error reported, with or without an exception.
    /// </summary>
    private sealed class ErrorCallbacks : IErrorCallbacks
    {
        public int Count { get; private set; }
        public void OnError(Exception exception, string errorMessage) => Count++;
        public void OnError(string errorMessage) => Count++;
    }
}
