/*
 * Serves DeniedAddressQuery through MediatR by asking the denied-addresses configurator for its
 * list, logging how many entries came back and returning that list.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using NLog;
using TelleRen.Core.Contracts.NetProtection;

namespace Calvelix.AntivirusService.Features.NetProtection.Queries.Handlers
{
    public class DeniedAddressQueriesHandler : IRequestHandler<DeniedAddressQuery, List<string>>
    {
        private readonly IDeniedAddressesConfigurator _deniedAddressesConfigurator;

        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        public DeniedAddressQueriesHandler(IDeniedAddressesConfigurator deniedAddressesConfigurator)
        {
            _deniedAddressesConfigurator = deniedAddressesConfigurator;
        }

        public async Task<List<string>> Handle(DeniedAddressQuery request, CancellationToken cancellationToken)
        {
            _logger.Info("Getting denied address");
            var domains = await _deniedAddressesConfigurator.GetDeniedAddresses();
            // Reading Count dereferences the result, so a null list from the configurator shows up
            // here as a NullReferenceException; the same List instance is then returned without
            // copying.
            _logger.Info($"Denied domains: {domains.Count}");

            return domains;
        }
    }
}
