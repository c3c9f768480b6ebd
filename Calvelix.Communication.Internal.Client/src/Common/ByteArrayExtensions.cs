/*
 * Turns a reply received as bytes back into an object by undoing two layers of encoding.
 */
namespace Calvelix.Communication.Internal.Client.Common;
using System.Text;
using System.Text.Json;
using FluentResults;
using Newtonsoft.Json;
using Calvelix.Communication.Internal.Contracts.Models;

internal static class ByteArrayExtensions
{
    public static T DeserializeFromByteArray<T>(this byte[] bytes)
    {
        // The bytes are UTF-8 text of a Base64 string, and the decoded bytes are UTF-8 JSON.
        var base64String = System.Text.Encoding.UTF8.GetString(bytes);
        var decodedBytes = Convert.FromBase64String(base64String);
        var jsonString   = System.Text.Encoding.UTF8.GetString(decodedBytes);
        return JsonConvert.DeserializeObject<T>(jsonString)!;
    }
}
