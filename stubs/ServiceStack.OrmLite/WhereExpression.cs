// Stand-in for the ServiceStack.OrmLite package (turning a C# predicate into a WHERE clause),
// which NuGet does not serve here. It handles the predicate forms the callers write: a constant
// (x => true) and string.EndsWith on a column, with or without a StringComparison; any other
// form is refused. Values go in as parameters.
using System.Linq.Expressions;

namespace ServiceStack.OrmLite
{
    internal static class WhereExpression
    {
        public static string ToSql<T>(Expression<Func<T, bool>> predicate, SqlCommandBuilder builder)
        {
            return Visit(predicate.Body, predicate.Parameters[0], builder);
        }

        private static string Visit(Expression expression, ParameterExpression row, SqlCommandBuilder builder)
        {
            if (expression is ConstantExpression { Value: bool constant })
            {
                return constant ? "1" : "0";
            }

            if (expression is MethodCallExpression call
                && call.Method.DeclaringType == typeof(string)
                && call.Method.Name == nameof(string.EndsWith)
                && call.Object is MemberExpression column
                && column.Expression == row)
            {
                var suffix = (string)Evaluate(call.Arguments[0]);
                var ignoreCase = call.Arguments.Count > 1 && Evaluate(call.Arguments[1]) is StringComparison comparison
                    && comparison is StringComparison.OrdinalIgnoreCase or StringComparison.InvariantCultureIgnoreCase or StringComparison.CurrentCultureIgnoreCase;
                var quotedColumn = ModelDefinition.Quote(column.Member.Name);

                if (ignoreCase)
                {
                    // SQLite's LIKE ignores the case of ASCII letters.
                    var pattern = builder.AddParameter("%" + suffix.Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_"));
                    return $"{quotedColumn} LIKE {pattern} ESCAPE '\\'";
                }

                var value = builder.AddParameter(suffix);
                return $"(length({value}) = 0 OR substr({quotedColumn}, -length({value})) = {value})";
            }

            throw new NotSupportedException("This OrmLite stand-in cannot translate the predicate " + expression);
        }

        public static object Evaluate(Expression expression)
        {
            return expression is ConstantExpression constant
                ? constant.Value
                : Expression.Lambda(expression).Compile().DynamicInvoke();
        }
    }
}
