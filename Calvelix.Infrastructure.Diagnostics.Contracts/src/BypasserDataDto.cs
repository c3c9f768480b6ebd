/*
 * JSON contract, using Newtonsoft.Json names, that groups bypasser entries under one platform and
 * one country code.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Calvelix.Infrastructure.Diagnostics.Contracts.Bypasser;

public class BypasserDataDto
{
    [JsonProperty("platform")]
    public required string Platform { get; init; }

    [JsonProperty("countryCode")]
    public required string CountryCode { get; init; }

    /// <summary>
    /// The list is set once through init, but the list itself stays mutable.
    /// </summary>
    [JsonProperty("bypassers")]
    public required List<BypasserDto> Bypassers { get; init; }
}
