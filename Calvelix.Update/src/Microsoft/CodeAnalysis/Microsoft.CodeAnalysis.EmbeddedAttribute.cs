/*
 * Empty internal marker attribute in Microsoft.CodeAnalysis; it holds no data or behavior.
 */
namespace Microsoft.CodeAnalysis
{
	internal sealed class EmbeddedAttribute : global::System.Attribute
	{
	}
}
