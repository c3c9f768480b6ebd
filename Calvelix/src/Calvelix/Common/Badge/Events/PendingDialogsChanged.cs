using Calvelix.Common.Models;

namespace Calvelix.Common.Badge.Events;

/// <summary>
///     Event indicating the pending dialogs changed for a product.
/// </summary>
public record PendingDialogsChanged
{
    /// <summary>
    ///     Gets the type of product whose pending dialogs changed.
    /// </summary>
    public required ProductType ProductType { get; init; }
}
