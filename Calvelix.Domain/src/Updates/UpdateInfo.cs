/*
 * Immutable description of an available update, returned by the update check in AppUpdateManager;
 * title and description come from the constructor, and the release stage only from an object
 * initializer.
 */
using Calvelix.Utilities.AppVersion.Models;

namespace Calvelix.Domain.Updates
{
    public class UpdateInfo
    {
        private readonly string _title;
        private readonly string _description;

        public UpdateInfo(string title, string description)
        {
            _title = title;
            _description = description;
        }

        public string Title => _title;

        public string Description => _description;

        /// <summary>
        /// The stage of the release that the update brings.
        /// </summary>
        public ReleaseStage ReleaseStage { get; init; }
    }
}
