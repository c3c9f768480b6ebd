using System;
using System.Threading.Tasks;

namespace Calvelix.Update.Internals
{
    public interface ISetupDownloader
    {
        /// <summary>
        /// It creates the folder if needed and overwrites any file already at that path.
        /// </summary>
        Task DownloadAsync(Uri setupUrl, string setupFilePath);
    }
}
