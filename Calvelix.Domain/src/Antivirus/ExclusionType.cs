/*
 * Names what an antivirus exclusion targets: a file, a folder or a website.
 */
namespace Calvelix.Domain.Antivirus;

public enum ExclusionType
{
    File,
    Folder,
    Website
}
