/*
 * Wraps a server reply status; IsSuccess counts both Success and NotModified as success, so a
 * reply saying nothing changed is treated like one that applied a change.
 */
using Calvelix.Domain.Locations;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract.Models.Responses;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract.Models
{
    public class ServerReply
    {
        private readonly ServerReplyStatus status;

        public ServerReply(ServerReplyStatus status)
        {
            this.status = status;
        }

        public ServerReplyStatus Status => status;
        public bool IsSuccess => Status == ServerReplyStatus.Success || Status == ServerReplyStatus.NotModified;
    }
}
