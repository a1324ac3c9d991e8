/*
 * Info read by GetInfo, where JsonProperty names each JSON field. LastActivation maps to a key
 * containing a space, and the other fields mirror PlatformParam plus State.
 */
using System;
using Client.IssueArea.Enums;
using Newtonsoft.Json;

namespace Client.IssueArea.Models;

public class PlatformResponse
{
    [JsonProperty("state")]
    public PlatformState State { get; set; } = default!;

    [JsonProperty("last activation")]
    public DateTime LastActivation { get; set; } = default!;

    [JsonProperty("order_number")]
    public string OrderNumber { get; set; } = default!;

    [JsonProperty("text")]
    public string Text { get; set; } = default!;

    [JsonProperty("color")]
    public int Color { get; set; } = default!;

    [JsonProperty("effect")]
    public int Effect { get; set; } = default!;
}
