/*
 * Reads and writes a host's info over plain HTTP on port 80, using a GET and a POST on one path.
 * Each call builds and disposes its own REST client with a two-second timeout, and only reads pass
 * the shared app cache. Errors are logged and returned as responses rather than thrown.
 */
using System;
using System.Net;
using Client.General.Extensions;
using Client.IssueArea.Interfaces;
using Client.IssueArea.Models;
using LazyCache;
using RestSharp;
using RestSharp.Serializers.NewtonsoftJson;
using ILogger = Serilog.ILogger;

namespace Client.IssueArea.Client;

public class PlatformClient : IPlatformClient
{
    /// <summary>
    /// Both calls share this path, which is appended to the base URL made from the address.
    /// </summary>
    private const string UriInfo = "/api/v1/info";
    public ILogger _logger;
    public IAppCache _appCache;

    /// <summary>
    /// ServicePointManager is static, so each construction changes the Nagle setting for the whole
    /// process.
    /// </summary>
    public PlatformClient(ILogger logger, IAppCache appCache)
    {
        _logger = logger;
        _appCache = appCache;
        // Disables the Nagle algorithm.
        ServicePointManager.UseNagleAlgorithm = false;
    }

    public RestResponse<PlatformResponse> GetInfo(IPAddress ipAddress)
    {
        try
        {
            // Create endpoint.
            var uriBuilder = new UriBuilder("http", ipAddress.ToString(), 80);
            var options = new RestClientOptions
            {
                BaseUrl = uriBuilder.Uri,
                MaxTimeout = (int)TimeSpan.FromSeconds(2).TotalMilliseconds
            };
            // Newtonsoft serialization makes the JsonProperty names on the models apply to both
            // request and response bodies.
            using var client = new RestClient(options).UseNewtonsoftJson();

            // Create request.
            var request = new RestRequest
            {
                Resource = UriInfo,
                Method = Method.Get
            };

            // The two-second cache duration matches the request timeout.
            return client.CachedExecute<PlatformResponse>(request, _logger, _appCache, TimeSpan.FromSeconds(2));
        }
        catch (Exception e)
        {
            _logger.Error(e, "An error occurred while sending '[get] info' request: {ErrorMessage}", e.Message);
            // A null address fails in ToString and also lands here, so callers check
            // ErrorException instead of catching.
            return new RestResponse<PlatformResponse> { ErrorException = e, ErrorMessage = e.Message };
        }
    }

    public RestResponse SetInfo(IPAddress ipAddress, PlatformParam info)
    {
        try
        {
            // Create endpoint.
            var uriBuilder = new UriBuilder("http", ipAddress.ToString(), 80);
            var options = new RestClientOptions
            {
                BaseUrl = uriBuilder.Uri,
                MaxTimeout = (int)TimeSpan.FromSeconds(2).TotalMilliseconds
            };
            using var client = new RestClient(options).UseNewtonsoftJson();

            // Create request.
            var request = new RestRequest
            {
                Resource = UriInfo,
                Method = Method.Post
            };
            request.AddJsonBody(info);

            // Unlike GetInfo, this call passes no cache.
            return client.Execute(request, _logger, true);
        }
        catch (Exception e)
        {
            _logger.Error(e, "An error occurred while sending '[post] info' request: {ErrorMessage}", e.Message);
            return new RestResponse { ErrorException = e, ErrorMessage = e.Message };
        }
    }
}
