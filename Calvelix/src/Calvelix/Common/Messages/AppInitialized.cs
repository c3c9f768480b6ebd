namespace Calvelix.Common.Messages
{
    /// <summary>
    /// Published by ShellViewModel once its first screen is open, so the main window and its
    /// handle exist; carries no data.
    /// </summary>
    public sealed class AppInitialized
    {
    }
}
