/*
 * Result of an update check or download, built through three factories that fix the availability
 * and download flags.
 */
namespace Calvelix.Update
{
    public class UpdateInfo
    {
        /// <summary>
        /// Uses empty strings rather than null for title and description, so callers can show them
        /// without a null check.
        /// </summary>
        internal static UpdateInfo CreateUnavailableUpdate() => new UpdateInfo(UpdateType.None, "", "", false, false);

        /// <summary>
        /// Downloaded implies available: both flags are true.
        /// </summary>
        internal static UpdateInfo CreateDownloadedUpdate(UpdateType type, string title, string description) =>
            new UpdateInfo(type, title, description, true, true);

        /// <summary>
        /// Available but not yet downloaded.
        /// </summary>
        internal static UpdateInfo CreateAvailableUpdate(UpdateType type, string title, string description) =>
            new UpdateInfo(type, title, description, true, false);

        public UpdateInfo(UpdateType type, string title, string description, bool updateAvailable, bool updateDownloaded)
        {
            Type = type;
            Title = title;
            Description = description;
            UpdateAvailable = updateAvailable;
            UpdateDownloaded = updateDownloaded;
        }

        public UpdateType Type { get; }
        public string Title { get; }
        public string Description { get; }
        public bool UpdateAvailable { get; }
        public bool UpdateDownloaded { get; }
    }
}
