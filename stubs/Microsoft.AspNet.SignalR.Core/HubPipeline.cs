// Stand-in for Microsoft.AspNet.SignalR.Core (hub pipeline modules and request parsing), which
// does not restore here. A module's BuildIncoming does the module's real job: the call goes on
// only when OnBeforeIncoming allows it.
using Newtonsoft.Json;

namespace Microsoft.AspNet.SignalR.Hubs
{
    /// <summary>
    /// The hub method a call is for, with the attributes that decorate it.
    /// </summary>
    public class MethodDescriptor
    {
        public string Name { get; set; }

        public IEnumerable<Attribute> Attributes { get; set; } = Array.Empty<Attribute>();
    }

    public interface IHubIncomingInvokerContext
    {
        IHub Hub { get; }

        MethodDescriptor MethodDescriptor { get; }
    }

    public interface IHubPipelineModule
    {
        Func<IHubIncomingInvokerContext, Task<object>> BuildIncoming(Func<IHubIncomingInvokerContext, Task<object>> invoke);
    }

    public abstract class HubPipelineModule : IHubPipelineModule
    {
        public virtual Func<IHubIncomingInvokerContext, Task<object>> BuildIncoming(Func<IHubIncomingInvokerContext, Task<object>> invoke)
        {
            return context => OnBeforeIncoming(context) ? invoke(context) : Task.FromResult<object>(null);
        }

        /// <summary>
        /// Returning false stops the call before the hub method runs.
        /// </summary>
        protected virtual bool OnBeforeIncoming(IHubIncomingInvokerContext context) => true;
    }

    public interface IHubPipeline
    {
        IHubPipeline AddModule(IHubPipelineModule pipelineModule);
    }

    /// <summary>
    /// A parsed hub call: which hub, which method, and the call's id.
    /// </summary>
    public class HubRequest
    {
        public string Hub { get; set; }

        public string Method { get; set; }

        public string Id { get; set; }
    }

    public interface IHubRequestParser
    {
        HubRequest Parse(string data, JsonSerializer serializer);
    }
}

namespace Microsoft.AspNet.SignalR.Json
{
    public static class JsonSerializerExtensions
    {
        public static T Parse<T>(this JsonSerializer serializer, string json)
        {
            using var reader = new JsonTextReader(new StringReader(json));
            return serializer.Deserialize<T>(reader);
        }
    }
}
