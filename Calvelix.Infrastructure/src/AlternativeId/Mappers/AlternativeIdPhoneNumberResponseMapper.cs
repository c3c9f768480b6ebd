/*
 * Converts phone-number responses from the API into domain AlternativeIdPhoneNumber objects,
 * copying each field as is except the pause flag, which is the opposite of the services-enabled
 * flag.
 */
using Calvelix.API.Models.AlternativeId;
using Calvelix.Domain.AlternativeId.Models;
using Calvelix.Utilities;

namespace Calvelix.Infrastructure.AlternativeId.Mappers
{
    public static class AlternativeIdPhoneNumberResponseMapper
    {
        /// <summary>
        /// Because of yield return, the Guard check and every mapping run only when the result is
        /// enumerated, not when this method is called.
        /// </summary>
        public static IEnumerable<AlternativeIdPhoneNumber> MapToAlternativePhoneNumbers(this IEnumerable<AlternativeIdPhoneNumberResponse> numberResponseCollection)
        {
            Guard.NotNull(numberResponseCollection, nameof(numberResponseCollection));
            foreach (var response in numberResponseCollection)
            {
                yield return MapToAlternativePhoneNumber(response);
            }
        }

        private static AlternativeIdPhoneNumber MapToAlternativePhoneNumber(this AlternativeIdPhoneNumberResponse altIdPhoneNumberResponse)
        {
            // The flag is inverted: ServicesEnabled true gives IsPaused false, and false gives
            // true.
            return new AlternativeIdPhoneNumber
            {
                Id = altIdPhoneNumberResponse.Id,
                ChangeAvailable = altIdPhoneNumberResponse.ChangeAvailable,
                Country = altIdPhoneNumberResponse.Country,
                Number = altIdPhoneNumberResponse.Number,
                UserId = altIdPhoneNumberResponse.UserId,
                IsPaused = !altIdPhoneNumberResponse.ServicesEnabled
            };
        }
    }
}
