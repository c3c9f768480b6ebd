/*
 * Holds the update URL that EppUpdater passes to the client.
 */
namespace TelleRen.Core.Update
{
    public class UpdaterOptions
    {
        public string UpdateUrl { get; }

        public UpdaterOptions(string updateUrl)
        {
            UpdateUrl = updateUrl;
        }
    }
}
