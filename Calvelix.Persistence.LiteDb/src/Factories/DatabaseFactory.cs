/*
 * Opens LiteDB databases in shared or direct mode through a Polly policy that retries up to
 * ConnectionCreationRetryCount extra times on the exception types ShouldHandleException accepts.
 * Before each retry the failure is logged and the file system repaired: a file that fails with
 * NotSupportedException, LiteException or ArgumentException is deleted, and a missing directory is
 * created. A plain file rejected with NOT_ENCRYPTED is rebuilt with the password and reopened
 * within the same attempt.
 */
using System.Security;
using LiteDB;
using LiteDB.Engine;
using NLog;
using Polly;
using Polly.Retry;
using Calvelix.Persistence.LiteDb.Options;
using Calvelix.Utilities.FileSystem;


namespace Calvelix.Persistence.LiteDb.Factories;

public class DatabaseFactory(IFileSystemService fileSystemService) : IDatabaseFactory 
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    
    private readonly IFileSystemService _fileSystemService = fileSystemService;

    public ILiteDatabase CreateShared(PersistenceOptions options)
    {
        return CreateEncryptedDatabaseWithRetries(options, isShared: true);
    }

    public ILiteDatabase CreateDirect(PersistenceOptions options)
    {
        return CreateEncryptedDatabaseWithRetries(options, isShared: false);
    }

    private LiteDatabase CreateEncryptedDatabaseWithRetries(PersistenceOptions options, bool isShared)
    {
        var policy = CreateRetryPolicy(options);

        // Every attempt, retries included, builds the connection from the same options; exceptions
        // the filter rejects, or any still thrown after the last retry, reach the caller.
        return policy.Execute(() => CreateDatabase(options, isShared));
    }

    private RetryPolicy CreateRetryPolicy(PersistenceOptions options)
    {
        return Policy.Handle<Exception>(ShouldHandleException)
            .Retry(options.ConnectionCreationRetryCount, (ex, _, _) 
                => HandleException(ex, options));
    }

    private void HandleException(Exception ex, PersistenceOptions options)
    {
        _logger.Error(ex, "Failed to connect to database");

        // Deleting the file discards its stored data, so the next attempt starts from an empty
        // database.
        if (ex is NotSupportedException or LiteException or ArgumentException)
        {
            _fileSystemService.TryDelete(options.DbFileName, null);
        }
        else if (ex is DirectoryNotFoundException)
        {
            // DirectoryNotFoundException derives from IOException, so it passes the filter; other
            // IO errors are only logged before the retry.
            var directoryPath = Path.GetDirectoryName(options.DbFileName);
            _fileSystemService.EnsureDirectoryExists(directoryPath);
        }
    }

    private static LiteDatabase CreateDatabase(PersistenceOptions options, bool isShared)
    {
        try
        {
            var db = new LiteDatabase(ConnectionStringFactory.CreateConnectionString(options.DbFileName, isShared, options.DbPassword));
            db.Pragma(Pragmas.UTC_DATE, options.UseUtcDates);

            _logger.Info($"Database connection to {options.DbFileName} established");

            return db;
        }
        catch (LiteException ex) when (ex.ErrorCode == LiteException.NOT_ENCRYPTED)
        {
            _logger.Info($"Can't connect to encrypted database file {options.DbFileName}.");
            // Rebuilding writes an encrypted copy in place so the reopen below with the password
            // can succeed; a failure there goes to the retry policy.
            EncryptExistingDatabase(options.DbFileName, options.DbPassword, isShared);
            _logger.Info($"Database file {options.DbFileName} encrypted.");

            var db = new LiteDatabase(ConnectionStringFactory.CreateConnectionString(options.DbFileName, isShared, options.DbPassword));
            db.Pragma(Pragmas.UTC_DATE, options.UseUtcDates);

            _logger.Info($"Database connection to {options.DbFileName} established");

            return db;
        }
    }

    private static void EncryptExistingDatabase(string dbFileFullName, string pass, bool isShared)
    {
        // Opened without a password because the file is still plain; it is disposed before the
        // method returns and the file is reopened.
        using var decryptedDatabase = new LiteDatabase(ConnectionStringFactory.CreateConnectionString(dbFileFullName, isShared));
        try
        {
            decryptedDatabase.Rebuild(new RebuildOptions { Password = pass });
        }
        catch (LiteException ex)
        {
            // LiteDB 5.0.18 and later write the encrypted file, then fail to reopen it without the
            // password. Only logged: the reopen with the password that follows reports any real fault.
            _logger.Warn("Message after db rebuild: " + ex.Message);
        }
    }

    private static bool ShouldHandleException(Exception ex)
    {
        return ex is NotSupportedException or
            LiteException or
            ArgumentException or
            IOException or
            UnauthorizedAccessException or
            SecurityException or
            NullReferenceException;
    }
}
