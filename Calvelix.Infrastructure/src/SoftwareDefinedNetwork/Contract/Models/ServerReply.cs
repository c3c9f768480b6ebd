/*
 * Immutable result of an SDN command. IsSuccess accepts Success and NotModified, and the retry
 * decorator retries every other status.
 */
namespace Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract.Models
{
    public class ServerReply
    {
        public ServerReply(ServerReplyStatus status)
        {
            Status = status;
        }
        
        public ServerReplyStatus Status { get; }
        public bool IsSuccess => Status is ServerReplyStatus.Success  or ServerReplyStatus.NotModified;
    }
}
