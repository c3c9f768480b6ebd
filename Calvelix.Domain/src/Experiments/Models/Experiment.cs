/*
 * Describes one experiment assignment: its name, its variant letter and an optional JSON config.
 * Variant checks compare against "a" or "b" ignoring case. The config is converted on demand to a
 * type the caller chooses. If the config is missing or the conversion fails, the caller gets the
 * default value or the callback is skipped, and no exception reaches the caller.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

using Newtonsoft.Json.Linq;

namespace Calvelix.Domain.Experiments.Models;

[DebuggerDisplay("{ExperimentName}, {Variant}, {Config}")]
public record Experiment
{
    public required JObject? Config { get; init; }
    public required string ExperimentName { get; init; }
    public required string Variant { get; init; }

    public bool IsBVariantOf(string experimentName)
        => experimentName == ExperimentName && IsBVariant();

    public bool IsAVariant()
        => string.Equals(Variant, "a", StringComparison.OrdinalIgnoreCase);

    public bool IsBVariant()
        => string.Equals(Variant, "b", StringComparison.OrdinalIgnoreCase);

    public T GetConfigValueOrDefault<T>(T defaultValue)
        where T : class
        => TryGetConfig<T>(out var config)
            ? config
            : defaultValue;

    /// <summary>
    /// Returns the same instance, so calls for several config types can be chained.
    /// </summary>
    public Experiment WhenHasConfig<T>(Action<T> action) where T : class
    {
        if (TryGetConfig<T>(out var cfg))
        {
            action?.Invoke(cfg);
        }

        return this;
    }

    public async Task<Experiment> WhenHasConfig<T>(Func<T, Task> action) where T : class
    {
        if (TryGetConfig<T>(out var cfg))
        {
            await action.Invoke(cfg);
        }

        return this;
    }

    /// <summary>
    /// Any exception from ToObject, such as a Required.Always key missing from the JSON, is caught
    /// and turned into false.
    /// </summary>
    private bool TryGetConfig<T>([NotNullWhen(true)] out T? result) where T : class
    {
        result = null;

        if (!IsConfigSet())
        {
            return false;
        }

        try
        {
            result = Config!.ToObject<T>();
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    private bool IsConfigSet()
        => Config is not null;
}
