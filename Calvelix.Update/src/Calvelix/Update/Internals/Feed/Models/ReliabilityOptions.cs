namespace Calvelix.Update.Internals.Feed.Models
{
    /// <summary>
    /// Expected setup file length and MD5 hash; 0 and empty skip the check.
    /// </summary>
    public class ReliabilityOptions
    {
        public int Length { get; set; }

        public string Hash { get; set; }
    }
}
