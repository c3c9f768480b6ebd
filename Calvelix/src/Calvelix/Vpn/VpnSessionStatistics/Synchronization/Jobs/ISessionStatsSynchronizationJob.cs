using Calvelix.API.Analytics.Models;
using System.Threading.Tasks;

namespace Calvelix.Vpn.VpnSessionStatistics.Synchronization.Jobs
{
    /// <summary>
    ///     Synchronization job that synchronizes session statistics with the server.
    /// </summary>
    public interface ISessionStatsSynchronizationJob
    {
        /// <summary>
        ///     Synchronizes session statistics with the server.
        /// </summary>
        /// <param name="stats">The stats be synchronized.</param>
        Task<FluentResults.Result> Execute<T>(T stats) where T : SessionAnalytics;
    }
}
