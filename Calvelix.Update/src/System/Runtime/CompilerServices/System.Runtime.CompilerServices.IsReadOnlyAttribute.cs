/*
 * Empty internal marker attribute declared locally in System.Runtime.CompilerServices; it holds no
 * data.
 */
namespace System.Runtime.CompilerServices
{
	internal sealed class IsReadOnlyAttribute : Attribute
	{
	}
}
