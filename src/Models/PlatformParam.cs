/*
 * Body sent by SetInfo, where JsonProperty attributes give the snake_case name each field is
 * written with.
 */
using Newtonsoft.Json;

namespace Client.IssueArea.Models;

public class PlatformParam
{
    [JsonProperty("order_number")]
    public string OrderNumber { get; set; } = default!;

    [JsonProperty("text")]
    public string Text { get; set; } = default!;

    [JsonProperty("color")]
    public int Color { get; set; } = default!;

    [JsonProperty("effect")]
    public int Effect { get; set; } = default!;
}
