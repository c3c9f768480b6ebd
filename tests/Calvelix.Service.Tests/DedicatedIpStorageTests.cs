using Calvelix.Service.Features.DedicatedIp.Hubs;
using Calvelix.ServiceContracts.DedicatedIp.Models;
using Calvelix.ServiceContracts.VPN.OpenVPN.Models;
using Calvelix.ServiceContracts.VPN.Wireguard;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.DedicatedIp;
using Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Repositories;
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using DedicatedIpSensitiveData = Calvelix.ServiceContracts.DedicatedIp.Models.DedicatedIpSensitiveData;

namespace Calvelix.Service.Tests;

/// <summary>
/// The dedicated-IP store as a client reaches it: DedicatedIpStorageHub, MediatR, the storage
/// handlers and the LiteDB repository.
/// </summary>
public sealed class DedicatedIpStorageTests : IDisposable
{
    private static readonly DateTime Expiry = new(2027, 1, 31, 0, 0, 0, DateTimeKind.Utc);

    private readonly TempDatabase _db = new();
    private readonly ServiceProvider _provider;
    private readonly DedicatedIpStorageHub _hub;

    public DedicatedIpStorageTests()
    {
        _provider = new ServiceCollection()
            .AddSingleton<IDedicatedIpSensitiveDataRepository>(new DedicatedIpSensitiveDataRepository(_db.Database))
            .AddServiceMediatR()
            .BuildServiceProvider();
        _hub = new DedicatedIpStorageHub(_provider.GetRequiredService<IMediator>());
    }

    public void Dispose()
    {
        _provider.Dispose();
        _db.Dispose();
    }

    [Fact]
    public async Task EachUpdate_ChangesOneField_OfTheRecordTheInsertIdNames_UntilItIsDeleted()
    {
        var other = await _hub.InsertDedicatedIpData("user-2", "dip-token-2", false, Expiry);
        var id = await _hub.InsertDedicatedIpData("user-1", "dip-token-1", true, Expiry);

        await _hub.UpdateWireGuardKeyPair(id, new Keypair { Public = "wg-public", Private = "wg-private" });
        await _hub.UpdateOpenVpnCredentials(id, new ServiceCredentials { Username = "ovpn-user", Password = "ovpn-pass" });
        await _hub.UpdateExpirationDate(id, Expiry.AddDays(30));
        await _hub.UpdateIsAnonymous(id, false);

        var stored = await _hub.GetDedicatedDataByUserId("user-1");
        Assert.NotNull(stored);
        Assert.Equal(id, stored.Id);
        Assert.Equal("dip-token-1", stored.Token);
        Assert.Equal(Expiry.AddDays(30), stored.ExpirationDate.ToUniversalTime());
        Assert.False(stored.IsAnonymous);
        Assert.Equal(new Keypair { Public = "wg-public", Private = "wg-private" }, stored.WireGuardKeyPair);
        Assert.Equal("ovpn-user", stored.OpenVpnCredentials?.Username);
        Assert.True(stored.HasAllRequiredData);
        Assert.False((await _hub.GetDedicatedDataById(other))!.HasWireGuardKeyPair);

        await _hub.DeleteDedicatedIpData(id);

        Assert.Null(await _hub.GetDedicatedDataById(id));
        Assert.Null(await _hub.GetDedicatedDataByUserId("user-1"));
        Assert.Equal("user-2", (await _hub.GetDedicatedDataById(other))?.UserId);
    }

    [Fact]
    public async Task UpdatesWithoutKeyPairOrCredentials_ClearThem()
    {
        var id = await _hub.InsertDedicatedIpData("user-1", "dip-token-1", true, Expiry);
        await _hub.UpdateWireGuardKeyPair(id, new Keypair { Public = "wg-public", Private = "wg-private" });
        await _hub.UpdateOpenVpnCredentials(id, new ServiceCredentials { Username = "ovpn-user", Password = "ovpn-pass" });

        await _hub.UpdateWireGuardKeyPair(id);
        await _hub.UpdateOpenVpnCredentials(id);

        var stored = await _hub.GetDedicatedDataById(id);
        Assert.Null(stored!.WireGuardKeyPair);
        Assert.Null(stored.OpenVpnCredentials);
    }

    [Fact]
    public async Task Migration_StopsAtTheFirstRecordThatCannotBeInserted()
    {
        var existing = await _hub.InsertDedicatedIpData("user-0", "dip-token-0", false, Expiry);

        var migrated = await _hub.MigrateOldDipData(
        [
            Old(0, "user-1"),
            Old(existing, "user-2"),
            Old(0, "user-3"),
        ]);

        Assert.False(migrated);
        Assert.NotNull(await _hub.GetDedicatedDataByUserId("user-1"));
        Assert.Null(await _hub.GetDedicatedDataByUserId("user-3"));
        Assert.Equal("user-0", (await _hub.GetDedicatedDataById(existing))?.UserId);
    }

    private static DedicatedIpSensitiveData Old(int id, string userId) => new()
    {
        Id = id,
        UserId = userId,
        Token = "old-" + userId,
        ExpirationDate = Expiry,
        WireGuardKeyPair = new Keypair { Public = "p", Private = "k" },
    };
}
