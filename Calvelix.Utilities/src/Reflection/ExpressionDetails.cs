/*
 * Immutable pair of a method name and an array of argument objects, both set once in the
 * constructor.
 */
namespace Calvelix.Utilities.Reflection
{
    public class ExpressionDetails
    {
        public ExpressionDetails(string methodName, object[] arguments)
        {
            MethodName = methodName;
            Arguments = arguments;
        }

        public string MethodName { get; }
        public object[] Arguments { get; }
    }
}
