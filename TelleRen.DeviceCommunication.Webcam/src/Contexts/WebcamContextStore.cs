/*
 * Caches one request context per request id, building it through the injected factory on the first
 * lookup and dropping entries when callers pass the ids to remove.
 */
using System.Collections.Concurrent;
using TelleRen.DeviceCommunication.Webcam.Driver.Models;

namespace TelleRen.DeviceCommunication.Webcam.Contexts;

public class WebcamContextStore(IRequestContextFactory requestContextFactory)
{
    private readonly ConcurrentDictionary<string, WebcamRequestContext> _contexts = new();

    public WebcamRequestContext GetOrCreate(WebcamRequest request)
    {
        // Under concurrent calls for one id the factory may run more than once, but only one
        // result is stored.
        return _contexts.GetOrAdd(request.RequestId, _ => requestContextFactory.CreateForRequest(request));
    }

    public void Remove(IEnumerable<string> requestIdsToRemove)
    {
        foreach (var requestIdToRemove in requestIdsToRemove)
        {
            _contexts.TryRemove(requestIdToRemove, out _);
        }
    }
}
