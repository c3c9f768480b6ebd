/*
 * Exposes the analytics custom dimensions and the disconnect state by delegating each call to the
 * dimensions cache.
 */
using Calvelix.API.Providers;
using Calvelix.Domain.Analytics;

namespace Calvelix.Common.Providers
{
    public class DimensionsProvider : IDimensionsProvider
    {
        private readonly IDimensionsCache _dimensionsCache;

        public DimensionsProvider(IDimensionsCache dimensionsCache)
        {
            _dimensionsCache = dimensionsCache;
        }

        /// <summary>
        /// With no arguments, address information is left out while user and quick auto-connect
        /// information are requested, and the flags are passed to the cache unchanged.
        /// </summary>
        public async Task<Dictionary<string, string>> GetCustomDimensions(bool isWithAddressInformation = false, bool isWithUserInfo = true,
            bool isWithQuickAutoConnectInfo = true)
        {
            return await _dimensionsCache.GetCustomDimensions(isWithAddressInformation, isWithUserInfo, isWithQuickAutoConnectInfo);
        }

        public Dictionary<string, string> GetDisconnectState()
        {
            return _dimensionsCache.GetDisconnectState();
        }
    }
}
