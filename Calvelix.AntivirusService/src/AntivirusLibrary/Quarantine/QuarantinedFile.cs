/*
 * Maps a file's original location to where it was moved in quarantine.
 */
namespace Calvelix.AntivirusLibrary.Quarantine
{
    public class QuarantinedFile
    {
        public string QuarantinePath { get; set; }
        public string OriginalPath{ get; set; }
    }
}
