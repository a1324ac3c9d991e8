/*
 * Contract for reading and writing a host's info over HTTP, given its IP address.
 */
using System.Net;
using Client.IssueArea.Models;
using RestSharp;

namespace Client.IssueArea.Interfaces;

public interface IPlatformClient
{
    RestResponse<PlatformResponse> GetInfo(IPAddress ipAddress);

    RestResponse SetInfo(IPAddress ipAddress, PlatformParam info);
}
