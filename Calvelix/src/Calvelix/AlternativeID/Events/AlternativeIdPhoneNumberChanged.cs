using Calvelix.Domain.AlternativeId.Models;

namespace Calvelix.AlternativeID.Events;

/// <summary>
/// The stored alternative phone number changed to this one.
/// </summary>
public record AlternativeIdPhoneNumberChanged(AlternativeIdPhoneNumber PhoneNumber);
