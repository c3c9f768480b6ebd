/*
 * Wraps WinVerifyTrust through WinTrustInterop for two jobs: mapping a file's Authenticode trust
 * result to a SignatureVerificationResult, and collecting signer certificates from every signature
 * on a file. GetBaseCertificates passes one unmanaged signature-settings buffer to a chain of
 * private helpers. A first trust call fills in the number of secondary signatures; after that,
 * each signature is selected by index and verified again, and its provider data is read for
 * certificates. A separate check looks for an issuer policy OID in the certificate policies
 * extension.
 */
using NLog;
using Calvelix.Utilities.Logging;
using Calvelix.Utilities.Security.WinTrust;
using Calvelix.Utilities.Security.WinTrust.Dto;
using Calvelix.Utilities.Security.WinTrust.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Calvelix.Utilities.Security;

public class ExtendedValidationCertificateValidator : IExtendedValidationCertificateValidator
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger().WithRepeatedFilter();

    /// <summary>
    /// This value is passed as the window handle in the status check; a handle of -1 tells
    /// WinVerifyTrust that no interactive user is present.
    /// </summary>
    private readonly IntPtr _invalidHandle = new(value: -1);

    private const string WinTrustActionGenericVerifyV2 = "{00AAC56B-CD44-11d0-8CC2-00C04FC295EE}";
    private const string CertificatePoliciesAnyPolicyOid = "2.5.29.32";

    public SignatureVerificationResult GetSignatureVerificationStatus(string fileName)
    {
        var winTrustData = new WinTrustData(new(fileName));
        var wvtResult = WinTrustInterop.VerifyTrust(_invalidHandle, new Guid(WinTrustActionGenericVerifyV2), winTrustData);

        // The mapping groups results into four outcomes; any result code not listed here becomes
        // Error.
        return wvtResult switch
        {
            WinVerifyTrustResult.Success => SignatureVerificationResult.Success,
            WinVerifyTrustResult.ProviderUnknown or WinVerifyTrustResult.SubjectFormUnknown or WinVerifyTrustResult.FileNotSigned => SignatureVerificationResult.NotSigned,
            WinVerifyTrustResult.SubjectNotTrusted or WinVerifyTrustResult.SubjectCertificateRevoked or WinVerifyTrustResult.UntrustedRoot => SignatureVerificationResult.NotTrusted,
            WinVerifyTrustResult.SubjectExplicitlyDistrusted => SignatureVerificationResult.Disallowed,
            _ => SignatureVerificationResult.Error,
        };
    }

    public X509Certificate2[] GetBaseCertificates(string fileName)
    {
        IntPtr hWind = IntPtr.Zero;
        Guid guidAction = new Guid(WinTrustActionGenericVerifyV2);

        WinTrustData winTrustData = new WinTrustData(new(fileName));

        WinTrustSignatureSettings signatureSettings = new WinTrustSignatureSettings();
        // WinVerifyTrust reads the chosen signature index from this buffer and writes the
        // secondary signature count back into it, so the buffer must stay allocated through every
        // trust call below.
        IntPtr pSignatureSettings = Marshal.AllocHGlobal(signatureSettings.StructSize);

        try
        {
            // initialize the signature settings object if it was allocated.
            if (pSignatureSettings != IntPtr.Zero)
            {
                Marshal.StructureToPtr(signatureSettings, pSignatureSettings, false);
                winTrustData.pSignatureSettings = pSignatureSettings;
            }

            // call WinTrust to determine the cert chain & to get the primary signer info out of it
            WinTrustInterop.VerifyTrust(hWind, guidAction, winTrustData);

            // re-read the signature settings structure if it was allocated.
            if (pSignatureSettings != IntPtr.Zero)
            {
                // After the first call, this copy holds cSecondarySigs and the pCryptoPolicy
                // pointer, which the finally block releases.
                signatureSettings = Marshal.PtrToStructure<WinTrustSignatureSettings>(pSignatureSettings);
            }

            return VerifyAndBuildCertificateArrayForSignature(
                pSignatureSettings,
                signatureSettings,
                winTrustData,
                hWind,
                guidAction);
        }
        finally
        {
            // dispose signature settings buffer if it was allocated.
            Marshal.FreeHGlobal(pSignatureSettings);
            Marshal.FreeHGlobal(signatureSettings.pCryptoPolicy);
        }
    }

    private static X509Certificate2[] VerifyAndBuildCertificateArrayForSignature(
        IntPtr pSignatureSettings,
        WinTrustSignatureSettings signatureSettings,
        WinTrustData winTrustData,
        IntPtr hWind,
        Guid guidAction)
    {
        // cSecondarySigs does not count the primary signature: a file with two signatures reports
        // 1, which gives indices 0 and 1.
        int signatureCount = signatureSettings.cSecondarySigs + 1;
        List<X509Certificate2> certificates = new();

        for (var signatureIndex = 0; signatureIndex < signatureCount; signatureIndex++)
        {
            // Writes the index and the verify-specific flag into the shared buffer, so the next
            // trust call checks only that signature.
            UpdateSignatureSettings(pSignatureSettings, signatureSettings, signatureIndex);
            VerifySignature(winTrustData, hWind, guidAction);

            var providerDataPtr = WinTrustInterop.GetProvDataFromStateData(winTrustData.StateData);
            var providerData = Marshal.PtrToStructure<CryptProviderData>(providerDataPtr);
            ExtractCertificatesFromProvider(providerDataPtr, providerData, certificates);
        }

        return certificates.ToArray();
    }

    private static void UpdateSignatureSettings(IntPtr pSignatureSettings, WinTrustSignatureSettings signatureSettings, int index)
    {
        if (pSignatureSettings == IntPtr.Zero)
        {
            return;
        }

        // The struct is passed by value, so these changes reach WinTrust only through the copy
        // written to the buffer below.
        signatureSettings.dwIndex = index;
        signatureSettings.dwFlags = WinTrustSignatureSettingsFlag.WssVerifySpecific;
        Marshal.StructureToPtr(signatureSettings, pSignatureSettings, false);
    }

    private static void VerifySignature(WinTrustData winTrustData, IntPtr hWind, Guid guidAction)
    {
        // Each pass starts a new Verify action with cleared state data, so the provider data read
        // afterwards belongs to the signature just selected.
        winTrustData.StateAction = WinTrustDataStateAction.Verify;
        winTrustData.StateData = IntPtr.Zero;

        WinTrustInterop.VerifyTrust(hWind, guidAction, winTrustData);
    }

    private static void ExtractCertificatesFromProvider(IntPtr providerDataPtr, CryptProviderData providerData, List<X509Certificate2> certificates)
    {
        // For each signer of the current signature, the code takes the certificate whose chain
        // index equals that signer's index.
        for (var chainIndex = 0; chainIndex < providerData.csSigners; chainIndex++)
        {
            var providerSignerPtr = WinTrustInterop.GetProvSignerFromChain(providerDataPtr, chainIndex, false, idxSigner: 0);
            var cryptProviderCertPtr = WinTrustInterop.GetProvCertFromChain(providerSignerPtr, idxSigCert: chainIndex);
            var signerCert = Marshal.PtrToStructure<CryptProviderCert>(cryptProviderCertPtr);

            // A zero struct size marks an empty entry, which is skipped.
            if (signerCert.cbStruct > 0)
            {
                certificates.Add(new X509Certificate2(signerCert.pCert));
            }
        }
    }

    public bool IsCodeSigningCertificateWithExtendedValidation(X509Certificate2 certificate, string issuerOid)
    {
        // Formats each certificate policies extension as text and searches it for issuerOid as a
        // plain substring; a null or empty issuerOid gives false.
        bool result = certificate.Extensions
            .OfType<X509Extension>()
            .Where(ext => ext?.Oid?.Value == CertificatePoliciesAnyPolicyOid) // Certificate Policies : Any Policy (extension OID)
            .Select(ext => new AsnEncodedData(ext.Oid, ext.RawData).Format(multiLine: true))
            .Any(asnConvertedData => !string.IsNullOrEmpty(issuerOid) && asnConvertedData.Contains(issuerOid));

        _logger.Info($"Certificate code signing extended validation result: {result}");
        return result;
    }
}
