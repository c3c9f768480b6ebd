namespace Calvelix.Utilities;

/// <summary>
/// The result of work that returns nothing, so that it can go through generic code such as
/// Retry&lt;T&gt;.
/// </summary>
public readonly struct Void
{
}
