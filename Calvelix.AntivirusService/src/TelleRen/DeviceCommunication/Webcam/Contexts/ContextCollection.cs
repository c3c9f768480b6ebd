/*
 * Caches one request context per request id and can be shared across threads. GetOrCreate returns
 * the context already stored for a request's id, or builds one through the factory. Remove drops
 * contexts by id.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using TelleRen.DeviceCommunication.Webcam.Driver.Models;

namespace TelleRen.DeviceCommunication.Webcam.Contexts
{
    public class ContextCollection
    {
        private readonly IRequestContextFactory _requestContextFactory;
        private readonly ConcurrentDictionary<ulong, IRequestContext> _requestContexts = new ConcurrentDictionary<ulong, IRequestContext>();

        public ContextCollection(IRequestContextFactory requestContextFactory)
        {
            _requestContextFactory = requestContextFactory;
        }

        /// <summary>
        /// Under a race the factory may run more than once for the same id, but only one result is
        /// stored and returned to every caller. The lambda ignores its key and uses the captured
        /// request.
        /// </summary>
        public IRequestContext GetOrCreate(WebcamRequest request)
        {
            return _requestContexts.GetOrAdd(
                request.RequestId,
                x => _requestContextFactory.CreateForRequest(request)
            );
        }

        /// <summary>
        /// Ids that are not present are skipped silently, so removing twice or removing unknown ids
        /// is harmless.
        /// </summary>
        public void Remove(IEnumerable<ulong> requestIdsToRemove)
        {
            foreach (var id in requestIdsToRemove)
            {
                _requestContexts.TryRemove(id, out _);
            }
        }
    }
}
