using Calvelix.API.Analytics.Models;
using System;
using System.Threading.Tasks;

namespace Calvelix.Vpn.VpnSessionStatistics.Synchronization
{
    /// <summary>
    ///     Syncronizes session statistics with the server.
    /// </summary>
    public interface ISessionStatsSynchronizer<out T>
    {
        /// <summary>
        ///     Synchronizes session statistics with the server.
        /// </summary>
        /// <param name="map">Map function used to produce an api request.</param>
        Task Synchronize<TApi>(Func<T, TApi> map) where TApi : SessionAnalytics;
    }
}
