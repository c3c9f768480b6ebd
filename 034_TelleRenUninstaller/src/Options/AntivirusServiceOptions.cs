namespace TelleRen.Uninstaller.Options
{
    /// <summary>
    /// Holds the install directory every path is built from; the value is not validated.
    /// </summary>
    public class AntivirusServiceOptions
    {
        private readonly string _serviceDirectory;

        public string ServiceDirectory => _serviceDirectory;

        public AntivirusServiceOptions(string serviceDirectory)
        {
            _serviceDirectory = serviceDirectory;
        }
    }
}
