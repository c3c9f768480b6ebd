/*
 * Opens LiteDB files in shared or direct mode behind a Polly retry policy. Each attempt first
 * opens the file directly with the configured password. If LiteDB reports the file as unencrypted,
 * it is reopened without a password and rebuilt with one. Before each retry, the callback logs the
 * error and, depending on the exception, deletes the file or creates its folder.
 */
using LiteDB;
using Calvelix.Utilities.FileSystem;
using Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Options;
using NLog;
using Polly;

namespace Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Factories;

public class DatabaseFactory : IDatabaseFactory
{
    private readonly IFileSystemService _fileSystemService;

    public DatabaseFactory(IFileSystemService fileSystemService)
    {
        _fileSystemService = fileSystemService;
    }

    public ILiteDatabase CreateShared(PersistenceOptions options)
        => CreateEncryptedDatabaseWithRetries(options, true);

    public ILiteDatabase CreateDirect(PersistenceOptions options)
        => CreateEncryptedDatabaseWithRetries(options, false);

    private LiteDatabase CreateEncryptedDatabaseWithRetries(PersistenceOptions options, bool isShared)
    {
        Polly.Retry.RetryPolicy retryPolicy = CreateRetryPolicy(options);
        return retryPolicy.Execute(() => CreateEncryptedDatabase(options, isShared));
    }
    private Polly.Retry.RetryPolicy CreateRetryPolicy(PersistenceOptions options)
    {
        // Retry(n) permits n retries after the first try, so a count of 2 gives at most three
        // attempts; the last failure is thrown without passing through HandleException.
        return Polly.Policy
            .Handle<Exception>(ShouldHandleException)
            .Retry(options.ConnectionCreationRetryCount, (ex, _, _) => HandleException(ex, options));
    }
    private void HandleException(Exception ex, PersistenceOptions options)
    {
        _logger.Error(ex, "Failed to connect to database");

        // Deleting the file lets the next attempt start a new, empty database.
        if (ex is NotSupportedException or LiteException or ArgumentException) // file is incompatible
            _fileSystemService.TryDelete(options.DbFilePath);

        // This exception also passes ShouldHandleException as an IOException.
        if (ex is DirectoryNotFoundException)
        {
            string? directory = Path.GetDirectoryName(options.DbFilePath);
            _fileSystemService.EnsureDirectoryExists(directory);
        }
    }
    private static LiteDatabase CreateEncryptedDatabase(PersistenceOptions options, bool isShared)
    {
        EnsureDatabaseEncrypted(options);
        return new LiteDatabase(CreateConnectionString(options, isShared));
    }
    private static void EnsureDatabaseEncrypted(PersistenceOptions options)
    {
        try
        {
            using var db = new LiteDatabase(CreateConnectionString(options, isShared: false));
            _logger.Info($"Database connection to {options.DbFilePath} established");
        }
        catch (LiteException ex) when (ex.ErrorCode == LiteException.NOT_ENCRYPTED)
        {
            _logger.Warn(ex, $"Failed to connect to database {options.DbFilePath}, encrypting database.");
            EncryptExistingDatabase(options);
            _logger.Info($"Database file {options.DbFilePath} encrypted.");
        }
    }
    private static void EncryptExistingDatabase(PersistenceOptions options)
    {
        // With a null password, CreateConnectionString leaves out the Password key, so the
        // unencrypted file can be opened.
        PersistenceOptions unencryptedOptions = options with { DbPassword = null };
        using var db = new LiteDatabase(CreateConnectionString(unencryptedOptions, isShared: false));
        try
        {
            db.Rebuild(new LiteDB.Engine.RebuildOptions()
            {
                Password = options.DbPassword
            });
        }
        catch (LiteException ex)
        {
            // A rebuild failure is only logged; the open that follows then decides whether the
            // retry policy takes over.
            _logger.Warn("Message after db rebuild: " + ex.Message);
        }
    }
    /// <summary>
    /// Example: path a.db, password set and shared mode give
    /// Filename=a.db;upgrade=true;Password=...;Connection=shared, and an empty password drops the
    /// Password part.
    /// </summary>
    private static string CreateConnectionString(PersistenceOptions options, bool isShared)
        => $"Filename={options.DbFilePath};" +
        $"upgrade=true;" +
        $"{(string.IsNullOrEmpty(options.DbPassword) ? string.Empty : $"Password={options.DbPassword};")}" +
        $"Connection={(isShared ? "shared" : "direct")}";

    /// <summary>
    /// Any other exception type escapes on the first attempt.
    /// </summary>
    private static bool ShouldHandleException(Exception ex)
        => ex is NotSupportedException or
           LiteException or
           ArgumentException or
           IOException or
           UnauthorizedAccessException or
           System.Security.SecurityException or
           NullReferenceException;

    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
}
