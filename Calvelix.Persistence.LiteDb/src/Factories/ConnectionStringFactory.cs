/*
 * Builds a LiteDB connection string; for example ("app.db", true, null) gives
 * Filename=app.db;upgrade=true;Connection=shared, and a non-empty password adds Password=...;
 * before Connection.
 */
namespace Calvelix.Persistence.LiteDb.Factories;

public static class ConnectionStringFactory
{
    public static string CreateConnectionString(string dbFileName, bool isShared, string? pass = null)
    {
        return $"Filename={dbFileName};" +
               $"upgrade=true;" +
               $"{(string.IsNullOrEmpty(pass) ? string.Empty : $"Password={pass};")}" +
               $"Connection={(isShared ? "shared" : "direct")}";
    }
}
