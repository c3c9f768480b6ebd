namespace Calvelix.Update.Internals.Utility
{
    internal interface IFileSystemService
    {
        bool FileExists(string path);

        void DeleteFile(string path);
    }
}
