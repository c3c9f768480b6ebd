/*
 * Asynchronous contract to refresh, read back and clear alternative-ID phone numbers; the read
 * returns a single number, not a collection.
 */
using Calvelix.Domain.AlternativeId.Models;

namespace Calvelix.Domain.AlternativeId.Contracts;

public interface IAlternativeIdPhoneNumberService
{
    Task RefreshPhoneNumbers();

    Task<AlternativeIdPhoneNumber> GetPhoneNumberFromDb();

    Task ClearPhoneNumbers();
}
