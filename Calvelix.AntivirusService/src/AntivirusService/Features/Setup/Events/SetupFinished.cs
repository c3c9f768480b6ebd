/*
 * An event that reports the outcome of a setup run alongside the earlier installation's result and
 * finish time; every member is required, so the publisher must supply all eight.
 */
using System;
using TelleRen.Core.Contracts.Setup;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Setup.Events
{
    public record SetupFinished : IEvent
    {
        public required bool WasSuccess { get; init; }
        public required InstallationResult Result { get; init; }
        public required DateTime FinishedAt { get; init; }
        public required bool IsRebootNeeded { get; init; }
        public required Exception Exception { get; init; }

        /// <summary>
        /// The Previous members describe the earlier installation, kept apart from this run's
        /// Result and FinishedAt.
        /// </summary>
        public required InstallationResult PreviousInstallationResult { get; init; }
        public required DateTime PreviousInstallationFinishedAt { get; init; }
        public required SetupReason SetupReason { get; init; }
    }


}
