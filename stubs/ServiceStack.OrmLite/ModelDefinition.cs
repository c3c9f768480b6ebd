// Stand-in for the ServiceStack.OrmLite package (how a class maps to a table), which NuGet does
// not serve here. As in OrmLite, the table is named after the class and each public read/write
// property is a column of the same name; the key is the property "Id" (else the first one).
// An integer key still at 0 is left to SQLite to number (the tables declare it as identity), and
// the new number is written back into the object.
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace ServiceStack.OrmLite
{
    internal sealed class ModelDefinition
    {
        private static readonly Dictionary<Type, ModelDefinition> _definitions = new Dictionary<Type, ModelDefinition>();

        private ModelDefinition(Type type)
        {
            TableName = type.Name;
            Fields = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
                .ToArray();
            PrimaryKey = Fields.FirstOrDefault(p => string.Equals(p.Name, "Id", StringComparison.OrdinalIgnoreCase)) ?? Fields.First();
        }

        public string TableName { get; }

        public PropertyInfo[] Fields { get; }

        public PropertyInfo PrimaryKey { get; }

        public string QuotedTable => Quote(TableName);

        public string ColumnList => string.Join(", ", Fields.Select(f => Quote(f.Name)));

        public static ModelDefinition For<T>()
        {
            lock (_definitions)
            {
                if (!_definitions.TryGetValue(typeof(T), out var definition))
                {
                    definition = new ModelDefinition(typeof(T));
                    _definitions[typeof(T)] = definition;
                }

                return definition;
            }
        }

        public static string Quote(string name) => "\"" + name.Replace("\"", "\"\"") + "\"";

        /// <summary>
        /// True when the key is an integer that has not been given a value yet.
        /// </summary>
        public bool HasUnassignedIntegerKey(object instance)
        {
            var value = PrimaryKey.GetValue(instance);
            return value is int i && i == 0 || value is long l && l == 0;
        }

        public T Read<T>(DbDataReader reader) where T : new()
        {
            var instance = new T();
            for (var i = 0; i < reader.FieldCount; i++)
            {
                var field = Fields.FirstOrDefault(f => string.Equals(f.Name, reader.GetName(i), StringComparison.OrdinalIgnoreCase));
                if (field != null)
                {
                    field.SetValue(instance, FromDb(reader.GetValue(i), field.PropertyType));
                }
            }

            return instance;
        }

        /// <summary>
        /// Enums are stored by name, and classes other than strings and byte arrays as JSON text.
        /// </summary>
        public static object ToDb(object value)
        {
            if (value == null)
            {
                return DBNull.Value;
            }

            var type = value.GetType();
            if (type.IsEnum)
            {
                return value.ToString();
            }

            if (type.IsPrimitive || value is string || value is decimal || value is DateTime || value is DateTimeOffset
                || value is TimeSpan || value is Guid || value is byte[])
            {
                return value;
            }

            return JsonSerializer.Serialize(value, type);
        }

        public static object FromDb(object value, Type targetType)
        {
            if (value == null || value is DBNull)
            {
                return targetType.IsValueType ? Activator.CreateInstance(targetType) : null;
            }

            var type = Nullable.GetUnderlyingType(targetType) ?? targetType;
            if (type.IsInstanceOfType(value))
            {
                return value;
            }

            if (type.IsEnum)
            {
                return value is string name ? Enum.Parse(type, name, true) : Enum.ToObject(type, value);
            }

            if (type == typeof(Guid))
            {
                return value is byte[] bytes ? new Guid(bytes) : Guid.Parse((string)value);
            }

            if (type == typeof(DateTime))
            {
                return DateTime.Parse((string)value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }

            if (type == typeof(DateTimeOffset))
            {
                return DateTimeOffset.Parse((string)value, CultureInfo.InvariantCulture);
            }

            if (type == typeof(TimeSpan))
            {
                return TimeSpan.Parse((string)value, CultureInfo.InvariantCulture);
            }

            if (type.IsPrimitive || type == typeof(decimal) || type == typeof(string))
            {
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }

            return JsonSerializer.Deserialize((string)value, type);
        }
    }

    /// <summary>
    /// Builds commands whose values all go in as parameters.
    /// </summary>
    internal sealed class SqlCommandBuilder
    {
        private readonly List<object> _values = new List<object>();

        public string AddParameter(object value)
        {
            _values.Add(ModelDefinition.ToDb(value));
            return "@p" + (_values.Count - 1);
        }

        public DbCommand Create(IDbConnection connection, string sql)
        {
            var command = (DbCommand)connection.CreateCommand();
            command.CommandText = sql;
            for (var i = 0; i < _values.Count; i++)
            {
                var parameter = command.CreateParameter();
                parameter.ParameterName = "@p" + i;
                parameter.Value = _values[i];
                command.Parameters.Add(parameter);
            }

            return command;
        }
    }
}
