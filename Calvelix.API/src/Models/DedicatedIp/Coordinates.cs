/*
 * Maps a JSON longitude/latitude pair to doubles, and missing keys leave 0.
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models.DedicatedIp;

public class Coordinates
{
    [JsonProperty("longitude")]
    public double Longitude { get; set; }

    [JsonProperty("latitude")]
    public double Latitude { get; set; }
}
