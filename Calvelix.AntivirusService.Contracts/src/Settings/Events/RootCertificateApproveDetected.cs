/*
 * Declares a class with no members, so only its type means anything.
 */
namespace Calvelix.AntivirusService.Contracts.Settings.Events;

public class RootCertificateApproveDetected { }
