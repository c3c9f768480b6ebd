// Stand-in for the ServiceStack.OrmLite package (the async reads its callers make), which NuGet
// does not serve here. Each call runs one SQLite statement on the caller's open connection.
using System.Collections;
using System.Data;
using System.Linq.Expressions;

namespace ServiceStack.OrmLite
{
    public static class OrmLiteReadApiAsync
    {
        public static Task<List<T>> SelectAsync<T>(this IDbConnection dbConn) where T : new()
        {
            var model = ModelDefinition.For<T>();
            return QueryAsync<T>(dbConn, new SqlCommandBuilder(), $"SELECT {model.ColumnList} FROM {model.QuotedTable}");
        }

        public static async Task<long> CountAsync<T>(this IDbConnection dbConn)
        {
            var model = ModelDefinition.For<T>();
            using var command = new SqlCommandBuilder().Create(dbConn, $"SELECT COUNT(*) FROM {model.QuotedTable}");
            return Convert.ToInt64(await command.ExecuteScalarAsync());
        }

        /// <summary>
        /// The first row that matches, or null when none does.
        /// </summary>
        public static async Task<T> SingleAsync<T>(this IDbConnection dbConn, Expression<Func<T, bool>> predicate) where T : new()
        {
            var model = ModelDefinition.For<T>();
            var builder = new SqlCommandBuilder();
            var where = WhereExpression.ToSql(predicate, builder);
            // LIMIT 1 is SQLite syntax. Real OrmLite writes its SQL through the connection's
            // dialect provider, so this stub works only on SQLite connections.
            var rows = await QueryAsync<T>(dbConn, builder, $"SELECT {model.ColumnList} FROM {model.QuotedTable} WHERE {where} LIMIT 1");
            return rows.FirstOrDefault();
        }

        public static async Task<bool> ExistsAsync<T>(this IDbConnection dbConn, Expression<Func<T, bool>> predicate)
        {
            var model = ModelDefinition.For<T>();
            var builder = new SqlCommandBuilder();
            var where = WhereExpression.ToSql(predicate, builder);
            using var command = builder.Create(dbConn, $"SELECT EXISTS (SELECT 1 FROM {model.QuotedTable} WHERE {where})");
            return Convert.ToInt64(await command.ExecuteScalarAsync()) != 0;
        }

        /// <summary>
        /// The row with this key, or null when there is none.
        /// </summary>
        public static async Task<T> SingleByIdAsync<T>(this IDbConnection dbConn, object idValue) where T : new()
        {
            var rows = await SelectByIdsAsync<T>(dbConn, new[] { idValue });
            return rows.FirstOrDefault();
        }

        public static Task<List<T>> SelectByIdsAsync<T>(this IDbConnection dbConn, IEnumerable idValues) where T : new()
        {
            var model = ModelDefinition.For<T>();
            var builder = new SqlCommandBuilder();
            var ids = idValues.Cast<object>().Select(builder.AddParameter).ToList();
            if (ids.Count == 0)
            {
                return Task.FromResult(new List<T>());
            }

            return QueryAsync<T>(dbConn, builder,
                $"SELECT {model.ColumnList} FROM {model.QuotedTable} WHERE {ModelDefinition.Quote(model.PrimaryKey.Name)} IN ({string.Join(", ", ids)})");
        }

        private static async Task<List<T>> QueryAsync<T>(IDbConnection dbConn, SqlCommandBuilder builder, string sql) where T : new()
        {
            var model = ModelDefinition.For<T>();
            var rows = new List<T>();
            using var command = builder.Create(dbConn, sql);
            using var reader = await command.ExecuteReaderAsync();
            while (await reader.ReadAsync())
            {
                rows.Add(model.Read<T>(reader));
            }

            return rows;
        }
    }
}
