/*
 * Adds INotifyDataErrorInfo validation to AppScreen, storing at most one message per property name
 * plus a single MainError summary text. AddError and RemoveError raise ErrorsChanged for the
 * affected property, and all three mutators refresh HasErrors and MainError for bindings. Every
 * deactivation clears all errors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Analytics;

namespace Calvelix.Application;

public class ValidationScreen : AppScreen, INotifyDataErrorInfo
{
    /// <summary>
    /// Keyed by property name; adding again overwrites, so GetErrors returns at most one message.
    /// </summary>
    private readonly IDictionary<string, string> _errors = new Dictionary<string, string>();
    private string _mainError;

    protected ValidationScreen(IEventAggregator eventAggregator, IAnalyticsController analyticsController) : base(eventAggregator, analyticsController)
    {
    }

    public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

    public string MainError
    {
        get => _mainError;
        protected set => Set(ref _mainError, value);
    }

    public bool HasErrors => _errors.Count > 0;

    public IEnumerable GetErrors(string propertyName)
    {
        // Null or empty names, which request object-level errors, are not tracked; they and
        // unknown properties yield null rather than an empty list.
        if (string.IsNullOrEmpty(propertyName) || !_errors.ContainsKey(propertyName))
        {
            return null;
        }

        return new List<string>
        {
            _errors[propertyName]
        };
    }

    protected void AddError(string propertyName, string errorMessage, string errorToDisplayAsMain = null)
    {
        // The main error shows the latest added error, or the separate summary text when one is
        // given, whatever older errors remain stored.
        MainError = errorToDisplayAsMain ?? errorMessage;
        _errors[propertyName] = errorMessage;
        ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        UpdateUI();
    }

    protected void RemoveError(string propertyName)
    {
        if (!_errors.ContainsKey(propertyName))
        {
            return;
        }

        _errors.Remove(propertyName);
        // The main error is cleared only when no property has errors left; removing one of several
        // leaves the earlier text in place.
        if (_errors.Count == 0)
        {
            MainError = null;
        }

        ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        UpdateUI();
    }

    protected void ClearErrors()
    {
        MainError = null;
        
        // Keys are re-read after each removal because removing entries while enumerating the key
        // collection would throw; each RemoveError raises ErrorsChanged for its own property.
        var key = _errors.Keys.FirstOrDefault();
        while (key != null)
        {
            RemoveError(key);
            key = _errors.Keys.FirstOrDefault();
        }
        
        UpdateUI();
    }

    /// <summary>
    /// Called from the sealed AppScreen deactivation, so errors are cleared whether or not the
    /// screen closes.
    /// </summary>
    internal override Task DeactivateAsync(bool close)
    {
        ClearErrors();
        return Task.CompletedTask;
    }

    private void UpdateUI()
    {
        // HasErrors is computed from the dictionary, so it only updates in bindings through this
        // explicit notification.
        NotifyOfPropertyChange("HasErrors");
        NotifyOfPropertyChange("MainError");
    }
}
