/*
 * Holds one scanner finding: the file, its optional enclosing archive, the detected malware name
 * and type, a message, whether removal is possible, and a nesting level. All values are set once
 * in the constructor and only exposed read-only afterwards.
 */
using System.Text;

namespace Calvelix.AntivirusLibrary.AntivirusContracts.FileScanner
{
    public class MaliciousFileInformation
    {
        /// <summary>
        /// When archiveName is omitted it stays an empty string, which callers treat as "not inside
        /// an archive".
        /// </summary>
        public MaliciousFileInformation(string fileName, string fileType, string malwareName, string malwareType, string message, bool isRemovable, uint fileLevel, string archiveName = "")
        {
            FileName = fileName;
            FileType = fileType;
            MalwareName = malwareName;
            MalwareType = malwareType;
            Message = message;
            IsRemovable = isRemovable;
            ArchiveName = archiveName;
            FileLevel = fileLevel;
        }
        public string FileName { get; private set; }

        public string ArchiveName { get; private set; }

        public string FileType { get; private set; }

        public string MalwareName { get; private set; }

        public string MalwareType { get; private set; }

        public string Message { get; private set; }

        public bool IsRemovable { get; private set; }

        public uint FileLevel { get; private set; }

        /// <summary>
        /// Builds a multi-line text for logging; FileType, Message and IsRemovable are not
        /// included.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder(500);
            sb.AppendLine("Elements for MaliciousFileInformation: ");
            sb.AppendLine("FileName: " + FileName);
            sb.AppendLine("ArchiveName: " + ArchiveName);
            sb.AppendLine($"FileLevel: {FileLevel}");
            sb.AppendLine("MalwareName: " + MalwareName);
            sb.AppendLine("MalwareType: " + MalwareType);

            return sb.ToString();
        }
    }
}
