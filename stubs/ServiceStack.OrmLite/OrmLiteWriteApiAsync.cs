// Stand-in for the ServiceStack.OrmLite package (the async writes its callers make), which NuGet
// does not serve here. Each call runs SQLite statements on the caller's open connection, with
// every value as a parameter.
using System.Collections;
using System.Data;
using System.Linq.Expressions;

namespace ServiceStack.OrmLite
{
    public static class OrmLiteWriteApiAsync
    {
        /// <summary>
        /// Inserts the row; an integer key still at 0 is numbered by SQLite and written back.
        /// Returns the number of rows inserted.
        /// </summary>
        public static async Task<long> InsertAsync<T>(this IDbConnection dbConn, T obj)
        {
            await InsertRowAsync(dbConn, obj);
            return 1;
        }

        /// <summary>
        /// Updates the row with the same key, or inserts it when there is none. Returns true when
        /// it inserted.
        /// </summary>
        public static async Task<bool> SaveAsync<T>(this IDbConnection dbConn, T obj)
        {
            var model = ModelDefinition.For<T>();
            if (!model.HasUnassignedIntegerKey(obj) && await UpdateRowAsync(dbConn, obj) > 0)
            {
                return false;
            }

            await InsertRowAsync(dbConn, obj);
            return true;
        }

        /// <summary>
        /// Saves each object in turn; returns how many were inserted.
        /// </summary>
        public static async Task<int> SaveAllAsync<T>(this IDbConnection dbConn, IEnumerable<T> objs)
        {
            var inserted = 0;
            foreach (var obj in objs)
            {
                if (await SaveAsync(dbConn, obj))
                {
                    inserted++;
                }
            }

            return inserted;
        }

        /// <summary>
        /// Sets only the columns assigned in <paramref name="updateFields"/> (() => new T { A = x }),
        /// on every row of the table.
        /// </summary>
        public static async Task<int> UpdateOnlyAsync<T>(this IDbConnection dbConn, Expression<Func<T>> updateFields)
        {
            if (updateFields.Body is not MemberInitExpression init)
            {
                throw new NotSupportedException("UpdateOnly expects () => new T { Column = value, ... }");
            }

            var model = ModelDefinition.For<T>();
            var builder = new SqlCommandBuilder();
            var assignments = init.Bindings.OfType<MemberAssignment>()
                .Select(a => $"{ModelDefinition.Quote(a.Member.Name)} = {builder.AddParameter(WhereExpression.Evaluate(a.Expression))}")
                .ToList();
            if (assignments.Count == 0)
            {
                return 0;
            }

            using var command = builder.Create(dbConn, $"UPDATE {model.QuotedTable} SET {string.Join(", ", assignments)}");
            return await command.ExecuteNonQueryAsync();
        }

        public static Task<int> DeleteByIdAsync<T>(this IDbConnection dbConn, object id)
        {
            return DeleteByIdsAsync<T>(dbConn, new[] { id });
        }

        public static async Task<int> DeleteByIdsAsync<T>(this IDbConnection dbConn, IEnumerable idValues)
        {
            var model = ModelDefinition.For<T>();
            var builder = new SqlCommandBuilder();
            var ids = idValues.Cast<object>().Select(builder.AddParameter).ToList();
            if (ids.Count == 0)
            {
                return 0;
            }

            using var command = builder.Create(dbConn,
                $"DELETE FROM {model.QuotedTable} WHERE {ModelDefinition.Quote(model.PrimaryKey.Name)} IN ({string.Join(", ", ids)})");
            return await command.ExecuteNonQueryAsync();
        }

        private static async Task InsertRowAsync<T>(IDbConnection dbConn, T obj)
        {
            var model = ModelDefinition.For<T>();
            var numberedBySqlite = model.HasUnassignedIntegerKey(obj);
            var fields = model.Fields.Where(f => !(numberedBySqlite && f == model.PrimaryKey)).ToList();
            var builder = new SqlCommandBuilder();
            var values = fields.Select(f => builder.AddParameter(f.GetValue(obj))).ToList();

            var sql = $"INSERT INTO {model.QuotedTable} ({string.Join(", ", fields.Select(f => ModelDefinition.Quote(f.Name)))}) VALUES ({string.Join(", ", values)})";
            if (numberedBySqlite)
            {
                sql += "; SELECT last_insert_rowid()";
            }

            using var command = builder.Create(dbConn, sql);
            if (numberedBySqlite)
            {
                var id = await command.ExecuteScalarAsync();
                model.PrimaryKey.SetValue(obj, ModelDefinition.FromDb(id, model.PrimaryKey.PropertyType));
            }
            else
            {
                await command.ExecuteNonQueryAsync();
            }
        }

        private static async Task<int> UpdateRowAsync<T>(IDbConnection dbConn, T obj)
        {
            var model = ModelDefinition.For<T>();
            var builder = new SqlCommandBuilder();
            var assignments = model.Fields.Where(f => f != model.PrimaryKey)
                .Select(f => $"{ModelDefinition.Quote(f.Name)} = {builder.AddParameter(f.GetValue(obj))}")
                .ToList();
            var key = builder.AddParameter(model.PrimaryKey.GetValue(obj));

            using var command = builder.Create(dbConn,
                $"UPDATE {model.QuotedTable} SET {string.Join(", ", assignments)} WHERE {ModelDefinition.Quote(model.PrimaryKey.Name)} = {key}");
            return await command.ExecuteNonQueryAsync();
        }
    }
}
