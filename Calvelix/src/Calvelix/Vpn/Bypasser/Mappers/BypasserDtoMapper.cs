/*
 * Turns stored split-tunneling settings into a bypasser report. The report has one entry per kind
 * of bypass (applications, reversed applications, websites), each with its enabled flag and item
 * list. The entries are wrapped with a fixed platform name and the caller's country code. When the
 * data reports no bypasser content, null is returned instead of a report.
 */
using Calvelix.Domain.Features.SplitTunneling;
using Calvelix.Infrastructure.Diagnostics.Contracts.Bypasser;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Calvelix.VPN.Bypasser.Mappers
{
    public static class BypasserDtoMapper
    {
        private const string PlatformName = "windows";
        private const string AppBypasserType = "app";
        private const string ReversedAppBypasserType = "reverseApp";
        private const string DomainBypasserType = "domain";
        
        public static BypasserDataDto? ToDto(this SplitTunnelingData data, string countryCode)
        {
            if (!data.HasBypasserData)
            {
                return null;
            }
            
            // All three bypassers are always built and included, even when disabled or empty, in
            // the fixed order app, reverseApp, domain.
            var applicationsBypasser = new BypasserDto
            {
                IsEnabled = data.IsAppSplitTunnelingEnabled,
                Type = AppBypasserType,
                Items = data.Applications.Select(a => a.ToDto()).ToList()
            };

            var reverseApplicationsBypasser = new BypasserDto
            {
                IsEnabled = data.IsReverseAppSplitTunnelingEnabled,
                Type = ReversedAppBypasserType,
                Items = data.ReverseApplications.Select(a => a.ToDto()).ToList()
            };
            
            // The domain bypasser takes its enabled flag from the IP split-tunneling setting and
            // its items from Websites.
            var domainBypasser = new BypasserDto
            {
                IsEnabled = data.IsIpSplitTunnelingEnabled,
                Type = DomainBypasserType,
                Items = data.Websites.Select(a => a.ToDto()).ToList()
            };

            return new BypasserDataDto
            {
                Platform = PlatformName,
                CountryCode = countryCode,
                Bypassers = new List<BypasserDto> { applicationsBypasser, reverseApplicationsBypasser, domainBypasser }
            };
        }

        /// <summary>
        /// Application items map the application path to Id and the application name to Name.
        /// </summary>
        private static BypasserItemDto ToDto(this UserApplication application) =>
            new() { Name = application.ApplicationName, Id = application.ApplicationPath };

        /// <summary>
        /// Website items carry only an Id, the website string itself, and Name stays unset.
        /// </summary>
        private static BypasserItemDto ToDto(this string website) =>
            new() { Id = website };
    }
}
