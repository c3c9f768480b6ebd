/*
 * Exposes network protection operations to hub clients by turning each call into a MediatR query
 * or command and sending it through the injected ISender. The hub keeps no state of its own: each
 * operation method builds a request object, puts any argument into it, and awaits the handler, so
 * behavior and ordering rules live in the handlers.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MediatR;
using Calvelix.AntivirusService.Contracts.NetProtection.Hubs;
using Calvelix.AntivirusService.Contracts.NetProtection.Models;
using Calvelix.AntivirusService.Features.NetProtection.Commands;
using Calvelix.AntivirusService.Features.NetProtection.Queries;

namespace Calvelix.AntivirusService.Features.NetProtection.Hubs
{
    public class NetProtectionHub : INetProtectionHubServer
    {
        /// <summary>
        /// This is the only dependency, and every request is dispatched through it.
        /// </summary>
        private readonly ISender _requestSender;

        public NetProtectionHub(ISender requestSender)
        {
            _requestSender = requestSender;
        }

        public async Task<NetProtectionStatus> GetStatus()
        {
            return await _requestSender.Send(new NetProtectionStatusQuery());
        }

        public async Task<bool> IsInitialized()
        {
            return await _requestSender.Send(new IsNetProtectionInitializedQuery());
        }

        public async Task<bool> Start()
        {
            // The command's result is reduced to its success flag, so any other detail it carries
            // is not returned to the client.
            var result = await _requestSender.Send(new TurnOnNetProtectionCommand());
            return result.WasSuccessful;
        }

        /// <summary>
        /// The client learns only that the request finished, since any response from the handler is
        /// discarded.
        /// </summary>
        public async Task Stop()
        {
            await _requestSender.Send(new TurnOffNetProtectionCommand());
        }

        /// <summary>
        /// pauseTime is passed through unchecked, so zero or negative durations reach the handler
        /// as given.
        /// </summary>
        public async Task Pause(TimeSpan pauseTime)
        {
            await _requestSender.Send(new PauseNetProtectionCommand
            {
                PauseTime = pauseTime
            });
        }

        public async Task ConfigureStartup(bool shouldStartOnStartup)
        {
            await _requestSender.Send(new ConfigureNetProtectionStartupCommand
            {
                ShouldStartNetProtectionOnStartup = shouldStartOnStartup
            });
        }

        /// <summary>
        /// The address goes to the handler as given, with no null, format or duplicate check here.
        /// </summary>
        public async Task AddDeniedAddress(string address)
        {
            await _requestSender.Send(new AddDeniedAddressCommand { Address = address });
        }

        public async Task RemoveDeniedAddress(string address)
        {
            await _requestSender.Send(new RemoveDeniedAddressCommand { Address = address });
        }

        public async Task<List<string>> GetDeniedAddresses()
        {
            return await _requestSender.Send(new DeniedAddressQuery());
        }
    }
}
