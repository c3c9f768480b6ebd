/*
 * Converts scan types between the service contract enum and the Domain.Antivirus enum, matching
 * members by name (None, Quick, Full, SelectedFiles, RealtimeProtection), not by numeric value.
 * The two methods mirror each other, so a member added to either enum needs a case in both; until
 * then that value throws.
 */
using System.ComponentModel;
using Calvelix.AntivirusService.Contracts.Models;

namespace Calvelix.Infrastructure.Antivirus
{
    public class DomainContractMapper
    {
        /// <summary>
        /// Any value outside the five named cases, such as (ScanType)42 cast from an integer, falls
        /// to the default branch.
        /// </summary>
        public static Domain.Antivirus.ScanType ToDomain(ScanType scanType)
        {
            switch (scanType)
            {
                case ScanType.None:
                    return Domain.Antivirus.ScanType.None;
                case ScanType.Quick:
                    return Domain.Antivirus.ScanType.Quick;
                case ScanType.Full:
                    return Domain.Antivirus.ScanType.Full;
                case ScanType.SelectedFiles:
                    return Domain.Antivirus.ScanType.SelectedFiles;
                case ScanType.RealtimeProtection:
                    return Domain.Antivirus.ScanType.RealtimeProtection;
                default:
                    // InvalidEnumArgumentException carries the parameter name, the raw integer and
                    // the enum type, so the log shows which unmapped value arrived.
                    throw new InvalidEnumArgumentException("scanType", (int) scanType, scanType.GetType());
            }
        }

        public static ScanType ToContract(Domain.Antivirus.ScanType scanType)
        {
            switch (scanType)
            {
                case Domain.Antivirus.ScanType.None:
                    return ScanType.None;
                case Domain.Antivirus.ScanType.Quick:
                    return ScanType.Quick;
                case Domain.Antivirus.ScanType.Full:
                    return ScanType.Full;
                case Domain.Antivirus.ScanType.SelectedFiles:
                    return ScanType.SelectedFiles;
                case Domain.Antivirus.ScanType.RealtimeProtection:
                    return ScanType.RealtimeProtection;
                default:
                    throw new InvalidEnumArgumentException("scanType", (int) scanType, scanType.GetType());
            }
        }
    }
}
