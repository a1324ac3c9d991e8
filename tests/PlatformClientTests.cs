/*
 * Each test runs its own FakeUnit on a distinct loopback address, so the port-80 listeners never
 * collide. Each also builds a fresh PlatformClient with a new CachingService, so no cached
 * response carries over between tests. HoldsConnection checks the active TCP table to show that a
 * call leaves no established connection open to the unit.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using Client.IssueArea.Client;
using Client.IssueArea.Enums;
using Client.IssueArea.Models;
using Client.Stubs;
using LazyCache;
using Serilog;
using Xunit;

namespace Client.Tests;

/// <summary>
/// Runs the client against stand-in units, each on its own loopback address.
/// </summary>
public class PlatformClientTests
{
    private static readonly PlatformParam Param = new() { OrderNumber = "A-17", Text = "Gate 4", Color = 3, Effect = 2 };

    private static PlatformClient NewClient() => new(new LoggerConfiguration().CreateLogger(), new CachingService());

    /// <summary>
    /// MapToIPv4 lets IPv4-mapped IPv6 endpoints match the IPv4 address, and only Established
    /// connections count, so sockets already closing do not fail the check.
    /// </summary>
    private static bool HoldsConnection(IPAddress address) => IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections()
        .Any(c => c.RemoteEndPoint.Address.MapToIPv4().Equals(address) && c.RemoteEndPoint.Port == 80 && c.State == TcpState.Established);

    [Fact]
    public void GetInfoReadsFreshUnit()
    {
        var address = IPAddress.Parse("127.0.0.2");
        using var unit = new FakeUnit(address);

        var response = NewClient().GetInfo(address);

        Assert.True(response.IsSuccessful);
        Assert.Equal(PlatformState.Deactivated, response.Data!.State);
        Assert.False(HoldsConnection(address));
    }

    [Fact]
    public void SetInfoUpdatesUnit()
    {
        var address = IPAddress.Parse("127.0.0.3");
        using var unit = new FakeUnit(address);
        var client = NewClient();

        Assert.True(client.SetInfo(address, Param).IsSuccessful);
        Assert.False(HoldsConnection(address));
        var response = client.GetInfo(address);

        Assert.True(response.IsSuccessful);
        var info = response.Data!;
        Assert.Equal(PlatformState.Activated, info.State);
        // The unit stamps last activation with its own DateTime.Now when the POST arrives, so the
        // gap should be small and non-negative.
        Assert.InRange(DateTime.Now - info.LastActivation, TimeSpan.Zero, TimeSpan.FromSeconds(10));
        Assert.Equal((Param.OrderNumber, Param.Text, Param.Color, Param.Effect), (info.OrderNumber, info.Text, info.Color, info.Effect));
    }

    [Fact]
    public void GetInfoIsCachedPerUnitForTwoSeconds()
    {
        var first = IPAddress.Parse("127.0.0.4");
        var second = IPAddress.Parse("127.0.0.5");
        using var firstUnit = new FakeUnit(first);
        using var secondUnit = new FakeUnit(second);
        var client = NewClient();

        Assert.Equal(PlatformState.Deactivated, client.GetInfo(first).Data!.State);
        client.SetInfo(first, Param);
        client.SetInfo(second, Param);
        // The first unit still reads Deactivated because its earlier read is served from the
        // cache, while the second unit, never read before, shows the update.
        Assert.Equal(PlatformState.Deactivated, client.GetInfo(first).Data!.State);
        Assert.Equal(PlatformState.Activated, client.GetInfo(second).Data!.State);

        // Waiting 2.5 seconds outlasts the cache window, so this read reaches the unit and sees
        // the update.
        Thread.Sleep(TimeSpan.FromSeconds(2.5));
        Assert.Equal(PlatformState.Activated, client.GetInfo(first).Data!.State);
    }

    [Fact]
    public void UnreachableUnitReturnsError()
    {
        var address = IPAddress.Parse("127.0.0.6");
        var client = NewClient();

        Assert.NotNull(client.GetInfo(address).ErrorException);
        Assert.NotNull(client.SetInfo(address, Param).ErrorException);
    }
}
