/*
 * Asynchronous query handlers, either without input or taking a contravariant query type.
 */
using System.Threading.Tasks;

namespace Calvelix.AntivirusService.Queries
{
    public interface IQueryHandler<TResult>
    {
        public Task<TResult> Execute();
    }

    public interface IQueryHandler<in TQuery, TResult>
    {
        Task<TResult> Execute(TQuery query);
    }
}
