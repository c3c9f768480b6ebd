/*
 * Persistence contract for alternative-ID profiles and phone numbers, plus a flag recording
 * whether the alternative ID has been opened.
 */
using Calvelix.Domain.AlternativeId.Models;

namespace Calvelix.Infrastructure.AlternativeId.Storage;

public interface IAlternativeIdRepository
{
    /// <summary>
    /// Each change event passes the affected profile or phone number as its argument.
    /// </summary>
    public event EventHandler<AlternativeIdProfile> AlternativeIdProfileChanged;
    public event EventHandler<AlternativeIdPhoneNumber> AlternativeIdPhoneNumberChanged;

    Task SaveAlternativeIdProfiles(IEnumerable<AlternativeIdProfile> profiles);
    Task<IEnumerable<AlternativeIdProfile>> GetAlternativeIdProfiles();
    Task SaveAlternativeIdPhoneNumbers(IEnumerable<AlternativeIdPhoneNumber> phoneNumbers);
    Task<IEnumerable<AlternativeIdPhoneNumber>> GetAlternativeIdPhoneNumbers();
    Task<bool> GetWasAlternativeIdOpened();
    Task MarkAlternativeIdAsOpened();
}
