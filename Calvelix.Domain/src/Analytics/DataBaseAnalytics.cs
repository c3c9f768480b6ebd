/*
 * Defines constant label strings for database save-file events (read failure, access error, null
 * file, unknown error, broken-file deletion), grouped in a nested static class.
 */
namespace Calvelix.Domain.Analytics
{
    public static class DataBaseAnalytics
    {
        public static class Labels
        {
            /// <summary>
            /// Because these are const, callers compile the values in, so changing one requires
            /// rebuilding those callers.
            /// </summary>
            public const string DbGetSaveFailedToReadFile = "Common_DbGetSaveFailedToReadFile";
            public const string DbGetSaveFileAccessError = "Common_DbGetSaveFileAccessError";
            public const string DbGetSaveFileNullError = "Common_DbGetSaveFileNullError";
            public const string DbGetSaveUnknownError = "Common_DbGetSaveUnknownError";
            public const string DbDeleteBrokenFile = "Common_DbDeleteBrokenFile";
        }
    }
}
