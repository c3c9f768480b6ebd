using Calvelix.Messaging;
using Calvelix.Service.Startup;
using Calvelix.Utilities.FileSystem;
using Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Factories;
using Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Options;
using LiteDB;
using Microsoft.Extensions.DependencyInjection;

namespace Calvelix.Service.Tests;

/// <summary>
/// The service's LiteDB store in a temporary file, opened the way RegisterPersistence opens it.
/// </summary>
internal sealed class TempDatabase : IDisposable
{
    private readonly string _path = Path.Combine(Path.GetTempPath(), $"calvelix-service-test-{Guid.NewGuid():N}.dat");

    public TempDatabase()
    {
        Database = new DatabaseFactory(new FileSystemService()).CreateShared(new PersistenceOptions
        {
            DbFilePath = _path,
            DbPassword = "test-password",
            ConnectionCreationRetryCount = 0,
        });
    }

    public ILiteDatabase Database { get; }

    public void Dispose()
    {
        Database.Dispose();
        File.Delete(_path);
    }
}

/// <summary>
/// Records what the service publishes.
/// </summary>
internal sealed class RecordingEvents : IEventAggregator
{
    public List<object> Published { get; } = new();

    public void Subscribe(object subscriber, bool weakReference = true) { }

    public bool Unsubscribe(object subscriber) => false;

    public Task PublishAsync<T>(T message, CancellationToken cancellationToken = default) where T : class, IEvent
    {
        lock (Published)
        {
            Published.Add(message);
        }
        return Task.CompletedTask;
    }
}

internal static class ServiceMediator
{
    /// <summary>
    /// MediatR as CalvelixService registers it (every handler of the service's assembly), over the
    /// given services.
    /// </summary>
    public static IServiceCollection AddServiceMediatR(this IServiceCollection services)
    {
        return services.AddMediatR(cfg => cfg.RegisterServicesFromAssembly(typeof(CalvelixService).Assembly));
    }
}
