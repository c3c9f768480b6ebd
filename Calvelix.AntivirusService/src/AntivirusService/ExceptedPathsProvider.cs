/*
 * Stores the list of excepted files or folders, starting as an empty list.
 */
using System.Collections.Generic;

namespace Calvelix.AntivirusService
{
    public class ExceptedPathsProvider
    {
        private List<string> _exceptedFilesOrFolders;

        public ExceptedPathsProvider()
        {
            _exceptedFilesOrFolders = new List<string>();
        }

        public void SetExceptedPaths(List<string> files)
        {
            // Keeps the caller's list itself, not a copy, so later changes to it show through; a
            // null argument replaces the list with null.
            _exceptedFilesOrFolders = files;
        }

        public List<string> GetExceptedFiles()
        {
            return _exceptedFilesOrFolders;
        }
    }
}
