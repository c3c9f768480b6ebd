/*
 * Opens the order page in the browser when asked, adding a set of query parameters to the
 * configured base address. The parameters come from an async iterator and are collected into a
 * list before the browser call, so the authorization hash and the country code are each fetched
 * once per request.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Authentication;
using Calvelix.Payment.Messages;
using Calvelix.Persistence.Contracts.UserData;
using Calvelix.Utilities;
using Calvelix.Utilities.Browsing;

namespace Calvelix.Payment;

public class OrderPageEvents : IHandle<ShowOrderPageMessage>
{
    private readonly Uri _orderPageUri;
    private readonly IUserAuthenticationManager _authenticationManager;
    private readonly IBrowser _browser;
    private readonly IUnsecuredExternalUserDataRepository _userDataRepository;

    public OrderPageEvents(Uri orderPageBaseUri,
        IUnsecuredExternalUserDataRepository userDataRepository,
        IUserAuthenticationManager authenticationManager,
        IBrowser browser)
    {
        _orderPageUri = orderPageBaseUri;
        _userDataRepository = userDataRepository;
        _authenticationManager = authenticationManager;
        _browser = browser;
    }

    public async Task HandleAsync(ShowOrderPageMessage message, CancellationToken cancellationToken)
    {
        var parameters = await GetParameters(message.IsRenewalMode).ToListAsync();
        await _browser.ShowLink(_orderPageUri.ToString(), parameters);
    }

    /// <summary>
    /// Renewal mode adds the authorization hash after the content tag. The country parameter comes
    /// last and only when the repository returns a non-empty code. For example, signup with no
    /// country code gives three parameters, and renewal with a code gives five.
    /// </summary>
    private async IAsyncEnumerable<string> GetParameters(bool isRenewMode)
    {
        yield return "coupon=shark4you";
        yield return "utm_campaign=link";

        var pageSource = isRenewMode ? "renew" : "signup";
        yield return $@"utm_content={pageSource}";

        if (isRenewMode)
        {
            var authorizationHash = await _authenticationManager.GetAuthorizationHash();
            yield return $"authorization_hash={authorizationHash}";
        }

        var countryCode = await _userDataRepository.GetUnsecuredExternalUserDataCountryCode();
        if (!string.IsNullOrEmpty(countryCode))
            yield return $@"originCountry={countryCode}";
    }
}
