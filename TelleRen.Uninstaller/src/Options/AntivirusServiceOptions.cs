using System;

namespace TelleRen.Uninstaller.Options
{
    /// <summary>
    /// Holds the install directory every path is built from; the value is not validated. The
    /// Endpoint Protection members are set through an initializer by a caller that needs them.
    /// </summary>
    public record AntivirusServiceOptions
    {
        private readonly string _serviceDirectory;

        public string ServiceDirectory => _serviceDirectory;
        public string EndpointProtectionCmdInterfaceExePath { get; init; }
        public string EndpointProtectionSetupExeName { get; init; }
        public TimeSpan SetupFinishTimeout { get; init; }

        public AntivirusServiceOptions(string serviceDirectory)
        {
            _serviceDirectory = serviceDirectory;
        }
    }
}
