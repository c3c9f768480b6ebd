/*
 * Opens a web page with query parameters assembled from a ShowBrowserMessage, the app's platform
 * and version data, and optional user credentials. Login and logout events keep a cached encrypted
 * email in step with the session, and GetUserParameters reads that cache when a message needs the
 * email. After the browser call, a BrowserMessageShowed event is published on the UI thread. If
 * the message asks for it, the app then navigates to the Vpn router.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application.API;
using Calvelix.Common.Browsing.Options;
using Calvelix.Common.Messages;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Infrastructure.Encryption.Encryptors;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Routing.Models;
using Calvelix.Utilities;
using Calvelix.Utilities.AppVersion;
using Calvelix.Utilities.AppVersion.Mappers;
using Calvelix.Utilities.Browsing;
using Calvelix.Common.Routing.Services;
using IEvent = Caliburn.Micro.IEventAggregator;
using Calvelix.Common.Browsing.Enums;
using Calvelix.Common.Browsing.Mappers;

namespace Calvelix.Common.Browsing.Managers;

public class BrowserShowManager(
    IEvent eventAggregator,
    IUserManager userManager,
    IUserAuthenticationManager authenticationManager,
    IBrowser browser,
    IEncryption aes,
    IAppNavigator appNavigator,
    IAppVersionProvider appVersionProvider,
    BrowserOptions options
    ) :
    IHandle<ShowBrowserMessage>,
    IHandle<UserLoggedIn>,
    IHandle<UserLoggedOut>
{
    /// <summary>
    /// Null until the first login event and empty after logout; GetUserParameters treats both cases
    /// as "no cached email".
    /// </summary>
    private string _emailEncrypted = null!;

    public async Task HandleAsync(ShowBrowserMessage message, CancellationToken cancellationToken)
    {
        // GetSourceParameters is a lazy iterator, so the version lookup runs only when the merge
        // below enumerates it, after the user parameters have been awaited.
        var platformParameters = GetSourceParameters(message.Source);
        var adequateParameters = await GetUserParameters(message.IsEmailNeeded, message.IsAuthHashNeeded)
            .ToListAsync();

        // Order is fixed: search parameters, then source parameters, then user parameters. A
        // search from source Search gives query, category, platform, store, version, from, then
        // any email and hash entries.
        string[] mergedParameters = [.. message.SearchParameters
        .Concat(platformParameters)
        .Concat(adequateParameters)];

        await browser.ShowLink(message.Url, mergedParameters);

        await eventAggregator.PublishOnUIThreadAsync(new BrowserMessageShowed(), cancellationToken);

        if (message.GoHomeAfter)
        {
            await appNavigator.GoToRouter(RouterType.Vpn);
        }
    }

    public Task HandleAsync(UserLoggedIn message, CancellationToken cancellationToken)
    {
        // The email is encrypted once per login and reused for every later message that needs it.
        _emailEncrypted = aes.Encrypt(message.User.Email);

        return Task.CompletedTask;
    }
    public Task HandleAsync(UserLoggedOut message, CancellationToken cancellationToken)
    {
        // Cleared so the next email request falls back to the last attempted username instead of
        // the logged-out user.
        _emailEncrypted = string.Empty;

        return Task.CompletedTask;
    }

    private async IAsyncEnumerable<string> GetUserParameters(bool isEmailNeeded, bool isAuthHashNeeded)
    {
        if (isEmailNeeded)
        {
            // With no cached value, for example after logout, the last attempted username is
            // encrypted at call time instead.
            var email = string.IsNullOrEmpty(_emailEncrypted) ?
                aes.Encrypt(userManager.GetLastAttemptedUsername()) :
                _emailEncrypted;

            yield return string.Format(CultureInfo.InvariantCulture, "user_email={0}", email);
        }

        switch (isAuthHashNeeded)
        {
            case true:
                // The timeout comes from BrowserOptions and limits how long the hash request is
                // given through the cancellation token.
                using (var cts = new CancellationTokenSource(options.SearchHashRetrievalTimeout))
                {
                    var hash = await authenticationManager.GetAuthorizationHash(cts.Token);

                    yield return string.Format(CultureInfo.InvariantCulture, "authorization_hash={0}", hash);
                }
                break;
        }
    }

    private IEnumerable<string> GetSourceParameters(BrowserMessageSource source)
    {
        // Undefined produces no platform, store, version or from parameters at all.
        if (source == BrowserMessageSource.Undefined)
        {
            yield break;
        }
        Version version = appVersionProvider.GetVersionInfo().Version;

        yield return string.Format(CultureInfo.InvariantCulture, "platform=windows");
        yield return string.Format(CultureInfo.InvariantCulture, "store=web");
        yield return string.Format(CultureInfo.InvariantCulture, "version={0}", version.ToVersionString());
        yield return string.Format(CultureInfo.InvariantCulture, "from={0}", source.MapToString());
    }
}
