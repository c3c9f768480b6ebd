/*
 * Reads the time of the last update asynchronously.
 */
using System;
using System.Threading.Tasks;

namespace Calvelix.AntivirusService.Providers.Interfaces
{
    public interface ILastUpdateProvider
    {
        Task<DateTime> GetLastUpdateTime();
    }
}
