/*
 * Reads details out of lambda expression trees: a called method's name with its arguments
 * evaluated, the name of a method held as a constant inside a converted call, or the field values
 * of a captured object. Input of an unexpected shape fails with an InvalidCastException, or with
 * an ArgumentException where a method call is required.
 */
using System.Linq.Expressions;
using System.Reflection;

namespace Calvelix.Utilities.Reflection;

public static class ExpressionExtensions
{
    public static ExpressionDetails GetMethodExpressionDetails(this LambdaExpression expression)
    {
        var methodExpression = AsMethodExpression(expression.Body);
        // Each argument is compiled and invoked on its own to get its current value, so any side
        // effects in the arguments run here.
        var methodParameters = methodExpression.Arguments.Select(ReduceToValue).ToArray();

        return new ExpressionDetails(
            methodExpression.Method.Name,
            methodParameters
        );
    }

    public static string GetUnaryExpressionName(this LambdaExpression expression)
    {
        var unaryExpression = (UnaryExpression)expression.Body;
        return GetMethodInfo(unaryExpression).Name;
    }

    public static List<object> GetLambdaParameters(this LambdaExpression expression)
    {
        var unaryExpression = (MethodCallExpression)expression.Body;
        // The first argument must be a member read off another expression; any other shape throws
        // InvalidCastException.
        var memberExpression = (MemberExpression)unaryExpression.Arguments.First();

        // The cast comes before ?., so a non-constant owner throws, while a static member with no
        // owner yields an empty list.
        var constantValue = ((ConstantExpression)memberExpression.Expression!)?.Value;
        if (constantValue is null)
        {
            return [];
        }

        // Returns every public field of the captured object, not only the one the lambda reads.
        return constantValue
            .GetType()
            .GetFields()
            .Select(field => field.GetValue(constantValue))
            .ToList();
    }

    private static object? ReduceToValue(Expression expression)
    {
        // Boxing to object lets value-type arguments fit the Func<object> signature.
        var convertExpression = Expression.Convert(expression, typeof(object));
        var lambdaExpression = Expression.Lambda<Func<object>>(convertExpression, []);
        var compiledLambda = lambdaExpression.Compile();

        return compiledLambda();
    }

    private static MethodInfo GetMethodInfo(UnaryExpression unaryExpression)
    {
        var methodExpression = AsMethodExpression(unaryExpression.Operand);

        // The MethodInfo is taken from the call's instance when it has one, otherwise from its
        // last argument; either must be a constant.
        var constantExpression = methodExpression.Object is null
            ? (ConstantExpression)methodExpression.Arguments.Last()
            : (ConstantExpression)methodExpression.Object;

        return (MethodInfo)constantExpression.Value!;
    }

    private static MethodCallExpression AsMethodExpression(Expression? expression)
    {
        return expression as MethodCallExpression 
               ?? throw new ArgumentException("Expression must be a method call expression");
    }
}
