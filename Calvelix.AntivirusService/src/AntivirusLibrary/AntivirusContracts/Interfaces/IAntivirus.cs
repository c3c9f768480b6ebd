using System;
using System.Reactive;
using System.Reactive.Linq;
using TelleRen.Core.Contracts.Update;
using Calvelix.AntivirusLibrary.AntivirusContracts.EventArgs;
using Calvelix.AntivirusLibrary.Core.Search;
using Calvelix.AntivirusService.Contracts.Models;

namespace Calvelix.AntivirusLibrary.AntivirusContracts.Interfaces
{
    /// <summary>
    /// Front for engine updates, license state and scan cancellation. The license members stay null
    /// until the first license check completes.
    /// </summary>
    public interface IAntivirus
    {
        /// <summary>
        /// Rx streams built from .NET event patterns, so each item carries both the sender and the
        /// args.
        /// </summary>
        IObservable<EventPattern<UpdateCompletedArgs>> UpdateCompletedEvents { get; }
        
        /// <summary>
        /// Check MissingDrivers in the args to tell a driver problem apart from other failures.
        /// </summary>
        IObservable<EventPattern<OnAccessInitializationFailedArgs>> InitializationFailedEvents { get; }
        
        IObservable<ThreatResult> ThreatFoundEvents { get; }

        /// <summary>
        /// This method will return <c>null</c> if the scanning hasn't been
        /// run so far
        /// </summary>
        FileScanningStats FileScanningStats { get; }

        /// <summary>
        /// This check will return <c>null</c> if we haven't yet checked license.
        /// This flag will controlled by <see cref="ILicenseExpirationChecker"/> when
        /// the license will be checked or may be forced by calling
        /// <see cref="ILicenseExpirationChecker.CheckLicense"/>
        /// </summary>
        bool? IsLicenseExpired { get; }
        
        /// <summary>
        /// Checks whether the license has expired or will expire very soon.
        /// </summary>
        bool? IsLicenseExpiring { get; }
        
        /// <summary>
        /// This value will return <c>null</c> if we haven't yet checked license.
        /// This flag will controlled by <see cref="ILicenseExpirationChecker"/> when
        /// the license will be checked or may be forced by calling
        /// <see cref="ILicenseExpirationChecker.CheckLicense"/>
        /// </summary>
        uint? DaysUntilExpiration { get; }

        /// <summary>
        /// Updates files that are being used by Antivirus.
        /// </summary>
        IUpdateJob Update();
        
        void CancelScanning();
    }
}
