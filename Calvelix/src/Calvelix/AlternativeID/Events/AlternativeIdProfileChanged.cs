using Calvelix.Domain.AlternativeId.Models;

namespace Calvelix.AlternativeID.Events;

/// <summary>
/// The stored alternative ID profile changed to this one.
/// </summary>
public record AlternativeIdProfileChanged(AlternativeIdProfile Profile);
