/*
 * Contract for reading the setup state, checking and starting the antivirus service, and waiting
 * up to a timeout with a bool outcome.
 */
using System;
using System.Threading.Tasks;
using Calvelix.Infrastructure.Antivirus.Setup.Models;

namespace Calvelix.Infrastructure.Antivirus.Setup;

public interface IAntivirusSetupService
{
    Task<SetupState> GetSetupState();
    bool IsServiceInstallationRequired();

    void StartServiceIfRequired();

    Task<bool> WaitUntilRunning(TimeSpan timeout);
}
