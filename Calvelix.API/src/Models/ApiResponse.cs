/*
 * Wraps a decoded response body with its HTTP status code; it counts as successful for any status
 * from 200 through 299 inclusive.
 */
using System.Net;

namespace Calvelix.API.Models
{
    public class ApiResponse<TContent>
    {
        public ApiResponse(HttpStatusCode statusCode, TContent content)
        {
            StatusCode = statusCode;
            Content = content;
        }

        public HttpStatusCode StatusCode { get; }
        public TContent Content { get; }

        public bool IsSuccessStatusCode => (int)StatusCode >= 200 && (int)StatusCode <= 299;
    }
}
