/*
 * Stores alternative-ID profiles, phone numbers and an opened flag in one AlternativeIdData object
 * held by IAlternativeIdStorage. Every write goes through Save, which loads the data, changes it
 * and writes it back under an async lock, so two writes through this instance cannot interleave.
 * Profile and phone-number writes compare the new list with the stored one and raise a change
 * event carrying its first item only when the lists differ. Reads take no lock.
 */
using Calvelix.Domain.AlternativeId.Models;
using Calvelix.Domain.AlternativeId.Storage;
using Calvelix.Utilities;

namespace Calvelix.Infrastructure.AlternativeId.Storage
{
    public class AlternativeIdRepository : IAlternativeIdRepository
    {
        public event EventHandler<AlternativeIdPhoneNumber>? AlternativeIdPhoneNumberChanged;
        public event EventHandler<AlternativeIdProfile>? AlternativeIdProfileChanged;

        public async Task SaveAlternativeIdProfiles(IEnumerable<AlternativeIdProfile> profiles)
        {
            await Save(data =>
            {
                // ToList enumerates the input once, so a lazy sequence such as the mapper's output
                // is read a single time for both the comparison and the assignment.
                var newProfiles = profiles.ToList();

                // SequenceEqual compares the items in order with their Equals; a matching list
                // skips the event, but Save still writes the unchanged data back.
                if (data.Profiles.SequenceEqual(newProfiles))
                {
                    return;
                }

                data.Profiles = newProfiles;
                // When the new list is empty, the event argument is null.
                AlternativeIdProfileChanged?.Invoke(this, newProfiles.FirstOrDefault());
            });
        }

        public async Task<IEnumerable<AlternativeIdProfile>> GetAlternativeIdProfiles()
        {
            var data = await _alternativeIdStorage.GetAlternativeIdData();

            // Assumes storage always returns data; the null-forgiving operator only silences the
            // compiler.
            return data!.Profiles;
        }

        public async Task<IEnumerable<AlternativeIdPhoneNumber>> GetAlternativeIdPhoneNumbers()
        {
            var data = await _alternativeIdStorage.GetAlternativeIdData();

            return data!.PhoneNumbers;
        }

        public async Task SaveAlternativeIdPhoneNumbers(IEnumerable<AlternativeIdPhoneNumber> phoneNumbers)
        {
            await Save(data =>
            {
                var newPhoneNumbers = phoneNumbers.ToList();

                if (data.PhoneNumbers.SequenceEqual(newPhoneNumbers))
                {
                    return;
                }

                data.PhoneNumbers = newPhoneNumbers;
                AlternativeIdPhoneNumberChanged?.Invoke(this, newPhoneNumbers.FirstOrDefault());
            });
        }

        public async Task<bool> GetWasAlternativeIdOpened()
        {
            var data = await _alternativeIdStorage.GetAlternativeIdData();

            return data!.WasAlternativeIdOpened;
        }

        public async Task MarkAlternativeIdAsOpened()
        {
            await Save(data => data.WasAlternativeIdOpened = true);
        }

        public AlternativeIdRepository(IAlternativeIdStorage alternativeIdStorage)
        {
            _alternativeIdStorage = alternativeIdStorage;
        }

        private async Task Save(Action<AlternativeIdData> saveAction)
        {
            // The lock covers the load, the change and the save, so no other Save on this
            // repository can read the data between them and overwrite this change.
            using (await _lock.LockAsync())
            {
                var alternativeData = await _alternativeIdStorage.GetAlternativeIdData();

                saveAction.Invoke(alternativeData!);

                await _alternativeIdStorage.Save(alternativeData);
            }
        }

        private readonly IAlternativeIdStorage _alternativeIdStorage;
        private readonly AsyncLock _lock = new();
    }
}
