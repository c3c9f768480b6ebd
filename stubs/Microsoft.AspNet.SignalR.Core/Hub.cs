// Stand-in for Microsoft.AspNet.SignalR.Core (hub base classes), which does not restore here.
// The old hubs derive from these classes; the services host their hubs on ASP.NET Core SignalR,
// so no dispatcher here creates these hubs or fills Context and Clients.
using Microsoft.AspNet.SignalR.Hubs;

namespace Microsoft.AspNet.SignalR
{
    public abstract class Hub : IHub
    {
        public HubCallerContext Context { get; set; }

        public virtual Task OnConnected() => Task.CompletedTask;

        public virtual Task OnDisconnected(bool stopCalled) => Task.CompletedTask;

        public virtual Task OnReconnected() => Task.CompletedTask;
    }

    /// <summary>
    /// A hub whose clients are called through the interface <typeparamref name="T"/>.
    /// </summary>
    public abstract class Hub<T> : Hub where T : class
    {
        public IHubCallerConnectionContext<T> Clients { get; set; }
    }

    /// <summary>
    /// The connection that made the current call, with the headers of its request.
    /// </summary>
    public class HubCallerContext
    {
        public HubCallerContext(string connectionId, INameValueCollection headers)
        {
            ConnectionId = connectionId;
            Headers = headers;
        }

        public string ConnectionId { get; }

        public INameValueCollection Headers { get; }
    }

    public interface INameValueCollection
    {
        /// <summary>
        /// The value of <paramref name="key"/>, or null when there is none.
        /// </summary>
        string this[string key] { get; }

        string Get(string key);
    }
}

namespace Microsoft.AspNet.SignalR.Hubs
{
    public interface IHub
    {
        HubCallerContext Context { get; set; }
    }

    public interface IHubCallerConnectionContext<T>
    {
        T All { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class HubNameAttribute : Attribute
    {
        public HubNameAttribute(string hubName)
        {
            HubName = hubName;
        }

        public string HubName { get; }
    }
}
