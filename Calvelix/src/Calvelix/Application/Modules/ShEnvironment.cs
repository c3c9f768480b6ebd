namespace Calvelix.Application.Modules
{
    /// <summary>
    /// Name of the app's folder under the application data folder.
    /// </summary>
    public static class ShEnvironment
    {
        public const string ApplicationName = "Calvelix";
    }
}
