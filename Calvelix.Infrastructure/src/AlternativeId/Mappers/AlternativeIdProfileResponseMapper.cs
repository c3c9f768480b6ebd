/*
 * Converts alternative-ID profile responses from the API model into domain AlternativeIdProfile
 * objects. It copies fields one to one and rebuilds the nested address, country, region and email
 * objects. The collection method passes each element to the single-profile method, which hands
 * addresses and emails to two private helpers. Null is passed through at every level rather than
 * rejected, and an unparseable birth date becomes DateTime.MinValue instead of stopping the
 * mapping.
 */
using AlternativeIdProfileResponse = Calvelix.API.Models.AlternativeId.AlternativeIdProfileResponse;
using Calvelix.Domain.AlternativeId.Models;

namespace Calvelix.Infrastructure.AlternativeId.Mappers;

public static class AlternativeIdProfileResponseMapper
{
    /// <summary>
    /// Uses an iterator, so nothing is mapped until the result is enumerated. Each enumeration maps
    /// again and builds new objects, and a null element yields a null entry.
    /// </summary>
    public static IEnumerable<AlternativeIdProfile> MapToAlternativeProfiles(this IEnumerable<AlternativeIdProfileResponse> detailsCollection)
    {
        foreach (var profile in detailsCollection)
        {
            yield return MapToAlternativeProfile(profile);
        }
    }

    public static AlternativeIdProfile MapToAlternativeProfile(this AlternativeIdProfileResponse profileResponse)
    {
        if (profileResponse is null)
        {
            return null;
        }

        // Parses with the current culture. A null, empty or unparseable string falls back to
        // DateTime.MinValue: for example, "1990-05-17" gives 17 May 1990 at midnight, while
        // "unknown" gives MinValue.
        if (!DateTime.TryParse(profileResponse.BirthDate, out var birthDate))
        {
            birthDate = DateTime.MinValue;
        }

        return new AlternativeIdProfile
        {
            Id = profileResponse.Id,
            Address = GetAddress(profileResponse.Address),
            BirthDate = birthDate,
            Emails = GetEmails(profileResponse.Emails),
            FirstName = profileResponse.FirstName,
            LastName = profileResponse.LastName,
            Gender = profileResponse.Gender,
            MiddleName = profileResponse.MiddleName
        };
    }

    private static Address GetAddress(API.Models.AlternativeId.Address address)
    {
        if (address is null)
        {
            return null;
        }

        return new Address
        {
            AddressOne = address.AddressOne,
            AddressTwo = address.AddressTwo,
            Country = address.Country is null
                ? null
                : new Country
                {
                    Code = address.Country.Code,
                    Name = address.Country.Name
                },
            Apartment = address.Apartment,
            City = address.City,
            Region = address.Region is null
                ? null
                : new Region
                {
                    Code = address.Region.Code,
                    Name = address.Region.Name
                },
            Street = address.Street,
            Zip = address.Zip
        };
    }

    /// <summary>
    /// When the source list is null this returns null, not an empty list, so the mapped Emails can
    /// be null.
    /// </summary>
    private static List<Email> GetEmails(IEnumerable<API.Models.AlternativeId.Email> apiEmailList)
    {
        return apiEmailList?
            .Select(email => new Email
            {
                EmailAddress = email.EmailAddress,
                Id = email.Id,
                ProxyEmail = email.ProxyEmail,
                IsActive = email.IsActive,
                Alias = email.Alias,
                IsForwardingEnabled = email.IsForwardingEnabled,
                IsPrimary = email.IsPrimary,
            })
            .ToList();
    }
}
