using Newtonsoft.Json;

namespace Calvelix.API.Models.AlternativeId;

/// <summary>
/// A generated alternative identity. BirthDate is the API's date text and may be empty.
/// </summary>
public class AlternativeIdProfileResponse
{
    [JsonProperty("id")]
    public Guid Id { get; set; }

    [JsonProperty("firstName")]
    public string FirstName { get; set; }

    [JsonProperty("middleName")]
    public string MiddleName { get; set; }

    [JsonProperty("lastName")]
    public string LastName { get; set; }

    [JsonProperty("gender")]
    public string Gender { get; set; }

    /// <summary>
    /// Kept as text so an empty value deserializes without a date parse failing.
    /// </summary>
    [JsonProperty("birthDate")]
    public string BirthDate { get; set; }

    /// <summary>
    /// No initializer, so Address stays null when the API omits it.
    /// </summary>
    [JsonProperty("address")]
    public Address Address { get; set; }

    /// <summary>
    /// Likewise null, not empty, when the field is absent; check before iterating.
    /// </summary>
    [JsonProperty("emails")]
    public List<Email> Emails { get; set; }
}

/// <summary>
/// Country and Region here are objects with code and name, unlike the plain strings on Location.
/// </summary>
public class Address
{
    [JsonProperty("country")]
    public Country Country { get; set; }

    [JsonProperty("region")]
    public Region Region { get; set; }

    [JsonProperty("city")]
    public string City { get; set; }

    [JsonProperty("addressOne")]
    public string AddressOne { get; set; }

    [JsonProperty("addressTwo")]
    public string AddressTwo { get; set; }

    [JsonProperty("street")]
    public string Street { get; set; }

    [JsonProperty("apartment")]
    public string Apartment { get; set; }

    [JsonProperty("zip")]
    public string Zip { get; set; }
}

public class Country
{
    [JsonProperty("code")]
    public string Code { get; set; }

    [JsonProperty("name")]
    public string Name { get; set; }
}

public class Region
{
    [JsonProperty("code")]
    public string Code { get; set; }

    [JsonProperty("name")]
    public string Name { get; set; }
}

public class Email
{
    [JsonProperty("id")]
    public Guid Id { get; set; }

    /// <summary>
    /// Named EmailAddress because a member cannot share the name of its enclosing type Email.
    /// </summary>
    [JsonProperty("email")]
    public string EmailAddress { get; set; }

    [JsonProperty("proxyEmail")]
    public string ProxyEmail { get; set; }

    [JsonProperty("alias")]
    public string Alias { get; set; }

    [JsonProperty("active")]
    public bool IsActive { get; set; }

    [JsonProperty("forwardingEnabled")]
    public bool IsForwardingEnabled { get; set; }

    [JsonProperty("primary")]
    public bool IsPrimary { get; set; }
}
