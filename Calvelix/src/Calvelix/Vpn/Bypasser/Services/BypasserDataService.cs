/*
 * Builds the bypasser report from stored split-tunneling data and the user's stored country code,
 * and can also return that report as encrypted JSON. GetBypasserData reads both values and maps
 * them. GetEncryptedBypasserData serializes the result with Newtonsoft.Json and passes the string
 * to WindowsUserEncryptor. On the encrypted path, every failure is logged and turned into a null
 * return instead of an exception.
 */
using System;
using System.Threading.Tasks;
using NLog;
using Calvelix.Domain.Settings;
using Calvelix.Infrastructure.Diagnostics.Contracts.Bypasser;
using Calvelix.Infrastructure.Features.Bypasser;
using Calvelix.Persistence.Contracts.UserData;
using Calvelix.Utilities.Windows.Security;
using Calvelix.VPN.Bypasser.Mappers;
using ILogger = NLog.ILogger;

namespace Calvelix.VPN.Bypasser.Services
{
    public class BypasserDataService : IBypasserDataService
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
        
        private readonly ISplitTunnelingStorage _splitTunnelingStorage;
        private readonly IUnsecuredExternalUserDataRepository _userDataRepository;
        
        public BypasserDataService(ISplitTunnelingStorage splitTunnelingStorage, IUnsecuredExternalUserDataRepository userDataRepository)
        {
            _splitTunnelingStorage = splitTunnelingStorage;
            _userDataRepository = userDataRepository;
        }
        
        /// <summary>
        /// A null result can mean three things: there is no bypasser data, serialization produced a
        /// blank string, or a step threw. Callers cannot tell these cases apart.
        /// </summary>
        public async Task<string?> GetEncryptedBypasserData()
        {
            try
            {
                var result = await GetBypasserData();
                if (result is null)
                {
                    return null;
                }
                
                var serializedBypasserDataDto = Newtonsoft.Json.JsonConvert.SerializeObject(result);

                if (string.IsNullOrWhiteSpace(serializedBypasserDataDto))
                {
                    _logger.Error($"Can't serialize {nameof(BypasserDataDto)} object to JSON string");
                    return null;
                }
                return WindowsUserEncryptor.Encrypt(serializedBypasserDataDto);
            }
            catch (Exception e)
            {
                _logger.Error(e, $"Error on getting and formatting bypasser data");
                return null;
            }
        }

        /// <summary>
        /// Returns null when the stored data has no bypasser content, as the mapper does. The two
        /// reads run one after the other.
        /// </summary>
        public async Task<BypasserDataDto> GetBypasserData()
        {
            var userData = await _splitTunnelingStorage.GetSplitTunnelingData();
            var countryCode = await _userDataRepository.GetUnsecuredExternalUserDataCountryCode();
            return BypasserDtoMapper.ToDto(userData, countryCode);
        }
    }
}
