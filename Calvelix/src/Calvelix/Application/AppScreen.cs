/*
 * Base class for Caliburn.Micro screens. It seals the framework's lifecycle overrides and forwards
 * each one to an internal virtual hook (InitializeAsync, ActivateAsync, DeactivateAsync,
 * OnViewAttachedAsync, ScreenOpened) for subclasses to override. Messages go out through the
 * shared event aggregator on the UI thread, and the public publish paths also log an analytics
 * event named from the screen and the message. The aggregator subscription, the translator and the
 * CompositeDisposable are released together when the screen is deactivated with close set.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using Reactive.Bindings.Disposables;
using Calvelix.Application.Languages;
using Calvelix.Domain.Analytics;
using Calvelix.Routing;
using Calvelix.Utilities;
using Screen = Caliburn.Micro.Screen;

namespace Calvelix.Application;

public abstract class AppScreen : Screen, IRoutable
{
    /// <summary>
    /// Created per screen from the aggregator and disposed on close in TryDispose.
    /// </summary>
    private readonly Translator _translator;

    protected AppScreen(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController)
    {
        EventAggregator = eventAggregator;
        AnalyticsController = analyticsController;

        // Anything a subclass adds here is disposed when the screen closes.
        Disposable = new CompositeDisposable();
        
        _translator = new Translator(EventAggregator);
    }

    protected IEventAggregator EventAggregator { get; }
    
    protected IAnalyticsController AnalyticsController { get; }

    protected CompositeDisposable Disposable { get; }

    public async Task OnScreenOpened()
    {
        await ScreenOpened();
    }

    public async Task PublishMessage(object message, RoutedEventArgs e)
    {
        // Marking the routed event handled stops it bubbling to ancestor elements; the message is
        // then published with an empty analytics label.
        e.Handled = true;
        await PublishMessage(message, "");
    }
    
    internal async Task PublishMessageSilently(object message)
    {
        await EventAggregator.PublishOnUIThreadAsync(message);
    }

    public override bool Set<T>(ref T oldValue, T newValue, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
    {
        var result = base.Set(ref oldValue, newValue, propertyName);
        // The base Set returns false and raises nothing when the value is unchanged. For bool
        // properties a notification is raised anyway so bindings re-read the value, while the
        // false result still reaches callers.
        if (!result && typeof(T) == typeof(bool))
        {
            NotifyOfPropertyChange(propertyName);
        }
        
        return result;
    }

    [Localizable(false)]
    public static async Task PublishMessage(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        Screen screen,
        object message,
        string label)
    {
        // The analytics call is started but not awaited. With a default ToString the screen yields
        // its full type name, so Calvelix.Application.SettingsViewModel gives category Settings,
        // and a ShowLoginMessage message gives action Login.
        analyticsController.TriggerEvent(
                FromLastDotWithoutSuffix(screen.ToString(), "", "ViewModel"),
                FromLastDotWithoutSuffix(message.ToString(), "Show", "Message"),
                label,
                null,
                false,
                true,
                true)
            .Forget();
        
        await eventAggregator.PublishOnUIThreadAsync(message);
    }

    /// <summary>
    /// Takes the text after the last dot, drops the prefix if it begins there, and drops the suffix
    /// if the whole string ends with it. Example: "Calvelix.Application.SettingsViewModel" with ""
    /// and "ViewModel" gives "Settings"; "A.ShowLoginMessage" with "Show" and "Message" gives
    /// "Login".
    /// </summary>
    public static string FromLastDotWithoutSuffix(string originalString, string prefix, string suffix)
    {
        // With no dot, or a dot as the last character ("A."), the whole string is kept; an empty
        // prefix always matches and moves nothing.
        var startIndex = 0;
        var lastDotIndex = originalString.LastIndexOf('.');
        if (lastDotIndex >= 0 && lastDotIndex < originalString.Length - 1)
        {
            startIndex = lastDotIndex + 1;
        }

        if (string.Compare(originalString, startIndex, prefix, 0, prefix.Length, StringComparison.Ordinal) == 0)
        {
            startIndex += prefix.Length;
        }

        var length = originalString.Length - startIndex;
        if (originalString.EndsWith(suffix, StringComparison.Ordinal))
        {
            length -= suffix.Length;
        }

        return originalString.Substring(startIndex, length);
    }

    protected async Task PublishMessage(object message, string label)
    {
        await PublishMessage(EventAggregator, AnalyticsController, this, message, label);
    }
    
    protected ITranslation GetTranslation(string translationKey, params object[] args)
    {
        return _translator.GetTranslation(translationKey, args);
    }
    
    /// <summary>
    /// This is async void because the framework override returns void, so the framework does not
    /// wait for the hook, which runs after the base call.
    /// </summary>
    protected override async void OnViewAttached(object view, object context)
    {
        base.OnViewAttached(view, context);

        await OnViewAttachedAsync();
    }

    /// <summary>
    /// Sealed so the base framework work always completes before the subclass's ActivateAsync runs.
    /// </summary>
    protected sealed override async Task OnActivateAsync(System.Threading.CancellationToken token)
    {
        await base.OnActivateAsync(token);

        await ActivateAsync();
    }

    protected sealed override async Task OnInitializeAsync(System.Threading.CancellationToken token)
    {
        await base.OnInitializeAsync(token);

        await InitializeAsync();
    }

    /// <summary>
    /// The subclass hook runs before disposal, so it can still use subscriptions and the translator
    /// when close is true; a deactivation without close keeps everything alive.
    /// </summary>
    protected sealed override async Task OnDeactivateAsync(bool close, System.Threading.CancellationToken token)
    {
        await DeactivateAsync(close);

        if (close)
        {
            TryDispose();
        }
    }

    internal virtual Task ScreenOpened()
    {
        return Task.CompletedTask;
    }

    internal virtual Task InitializeAsync()
    {
        return Task.CompletedTask;
    }

    internal virtual Task ActivateAsync()
    {
        return Task.CompletedTask;
    }

    internal virtual Task DeactivateAsync(bool close)
    {
        return Task.CompletedTask;
    }

    internal virtual Task OnViewAttachedAsync()
    {
        return Task.CompletedTask;
    }

    private void TryDispose()
    {
        // Aggregator messages stop first, then the translator and collected subscriptions are
        // released, and finally the subclass's own Dispose is called if it implements IDisposable.
        EventAggregator.Unsubscribe(this);
        _translator.Dispose();
        Disposable.Dispose();

        if (this is IDisposable disposable)
        {
            disposable.Dispose();
        }
    }
}
