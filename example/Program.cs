/*
 * Sends the four command-line arguments through SetInfo to a FakeUnit listening on loopback port
 * 80, then calls GetInfo and prints both status codes and the fields read back.
 */
using System;
using System.Net;
using Client.IssueArea.Client;
using Client.IssueArea.Models;
using Client.Stubs;
using LazyCache;
using Serilog;

// Updates a stand-in unit on 127.0.0.1 with the four arguments, then reads its status back.
var address = IPAddress.Loopback;
using var unit = new FakeUnit(address);
var logger = new LoggerConfiguration().WriteTo.Console().CreateLogger();
var client = new PlatformClient(logger, new CachingService());

var set = client.SetInfo(address, new PlatformParam
{
    OrderNumber = args[0],
    Text = args[1],
    Color = int.Parse(args[2]),
    Effect = int.Parse(args[3])
});
Console.WriteLine($"SetInfo: {set.StatusCode}");

var get = client.GetInfo(address);
var info = get.Data!;
Console.WriteLine($"GetInfo: {get.StatusCode}");
// The O format specifier writes LastActivation in round-trip ISO 8601 form with fractional
// seconds.
Console.WriteLine($"state: {info.State}, last activation: {info.LastActivation:O}");
Console.WriteLine($"order number: {info.OrderNumber}, text: {info.Text}, color: {info.Color}, effect: {info.Effect}");
