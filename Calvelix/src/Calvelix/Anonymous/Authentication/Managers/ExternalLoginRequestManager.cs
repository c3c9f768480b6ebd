using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Common.Browsing.Messages;
using Calvelix.ServiceContracts.Authentication.Events;

namespace Calvelix.Anonymous.Authentication.Managers;

/// <summary>
/// The service signs in with Google, Microsoft or Apple but has no desktop: it asks the app to open
/// the provider's sign-in page, and waits for the redirect on its own local port.
/// </summary>
public class ExternalLoginRequestManager : IHandle<ExternalLoginRequested>
{
    private readonly IEventAggregator _eventAggregator;

    public ExternalLoginRequestManager(IEventAggregator eventAggregator)
    {
        _eventAggregator = eventAggregator;
    }

    public Task HandleAsync(ExternalLoginRequested message, CancellationToken cancellationToken)
    {
        return _eventAggregator.PublishOnUIThreadAsync(new ShowBrowserMessage(message.RequestUri), cancellationToken);
    }
}
