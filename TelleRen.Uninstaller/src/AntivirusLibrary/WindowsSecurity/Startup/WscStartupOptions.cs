namespace Calvelix.AntivirusLibrary.WindowsSecurity.Startup
{
    /// <summary>
    /// The antivirus UI that Security Center starts as the remediation: its usual path, and the
    /// path it has in the service's bin folder.
    /// </summary>
    public class WscStartupOptions
    {
        public WscStartupOptions(string uiExecutablePath, string compatibleModeUiExecutablePath)
        {
            UiExecutablePath = uiExecutablePath;
            CompatibleModeUiExecutablePath = compatibleModeUiExecutablePath;
        }

        public string UiExecutablePath { get; }

        public string CompatibleModeUiExecutablePath { get; }
    }
}
