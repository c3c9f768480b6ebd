using System;
using Dalrotia.EndpointProtection;

namespace TelleRen.Core.EndPointProtection.Clients;

public interface ISentryNotifier
{
    /// <summary>
    /// Only a notifier; nothing here starts or stops Sentry.
    /// </summary>
    event EventHandler<SentryDetection> SentryDetection;
}
