/*
 * Two platform states, each marked with EnumMember to name its string form.
 */
using System.Runtime.Serialization;

namespace Client.IssueArea.Enums;

public enum PlatformState
{
    [EnumMember(Value = "Activated")]
    Activated,

    [EnumMember(Value = "Deactivated")]
    Deactivated
}
