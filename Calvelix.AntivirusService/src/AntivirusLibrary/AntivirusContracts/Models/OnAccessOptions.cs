/*
 * Plain public fields for on-access setup; the arrays stay null until they are assigned.
 */
namespace Calvelix.AntivirusLibrary.AntivirusContracts.Models
{
    public class OnAccessOptions
    {
        public string UserDefinitionsFilesDirectory;
        
        public string[] MonitoredDirectories;

        public string[] Exclusions;
    }
}
