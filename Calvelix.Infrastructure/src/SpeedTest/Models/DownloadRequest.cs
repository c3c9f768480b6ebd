namespace Calvelix.Infrastructure.SpeedTest.Models
{
    /// <summary>
    /// The message that asks the location's speed-test endpoint to start sending data.
    /// </summary>
    public class DownloadRequest
    {
        public string Method { get; set; } = "download";
    }
}
