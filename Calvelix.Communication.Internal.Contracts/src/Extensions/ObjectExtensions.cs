/*
 * Turns any object into bytes: Newtonsoft JSON, UTF-8 bytes, Base64 text, then that text as UTF-8.
 */
using System.Text;
using Newtonsoft.Json;

namespace Calvelix.Communication.Internal.Contracts.Extensions;

public static class ObjectExtensions
{
    public static byte[] SerializeToByteArray(this object o)=> Encoding.UTF8.GetBytes(Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(o))));
}
