/*
 * Immutable settings for running and managing OpenVPN, apart from the settable PluginPath. The
 * constructor rejects a null or empty executable path, management host, adapter description or
 * service name, and derives the process name from the executable path.
 */
using System.IO;

namespace Calvelix.Vpn
{
    public class OpenVpnOptions
    {
        readonly string processName;
        readonly string executablePath;
        readonly string managementHost;
        readonly string tapAdapterDescription;
        /// <summary>
        /// The only field that is not readonly. Its setter does no checks, and it stays null until
        /// it is assigned.
        /// </summary>
        string pluginPath;
        readonly string openVpnServiceName;
        readonly bool usePasswordProtectedManagement;

        public OpenVpnOptions(string executablePath, string managementHost, string tapAdapterDescription, string openVpnServiceName, bool passwordProtectedManagement = false)
        {
            VerifyArgs.NotNullOrEmpty(executablePath, nameof(executablePath));
            VerifyArgs.NotNullOrEmpty(managementHost, nameof(managementHost));
            VerifyArgs.NotNullOrEmpty(tapAdapterDescription, nameof(tapAdapterDescription));
            VerifyArgs.NotNullOrEmpty(openVpnServiceName, nameof(openVpnServiceName));

            this.executablePath = executablePath;
            this.managementHost = managementHost;
            this.tapAdapterDescription = tapAdapterDescription;
            this.openVpnServiceName = openVpnServiceName;

            // Reads the property, so it must come after executablePath is set. For example,
            // "C:\\bin\\openvpn.exe" gives "openvpn".
            this.processName = Path.GetFileNameWithoutExtension(ExecutablePath);
            this.usePasswordProtectedManagement = passwordProtectedManagement;
        }

        public string ProcessName => processName;

        public string ExecutablePath => executablePath;

        public string ManagementHost => managementHost;

        public string TapAdapterDescription => tapAdapterDescription;

        public string PluginPath
        {
            get => pluginPath;
            set => pluginPath = value; 
        }

        public string OpenVpnServiceName => openVpnServiceName;

        public bool UsePasswordProtectedManagement => usePasswordProtectedManagement;
    }
}
