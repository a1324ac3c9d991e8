using System;
using LazyCache;
using RestSharp;
using ILogger = Serilog.ILogger;

namespace Client.General.Extensions;

/// <summary>
/// Sends RestSharp requests synchronously, logging failures instead of throwing them.
/// </summary>
public static class RestClientExtensions
{
    /// <summary>
    /// Sends the request; when <paramref name="logFailure"/> is set, logs an unsuccessful response.
    /// </summary>
    public static RestResponse Execute(this RestClient client, RestRequest request, ILogger logger, bool logFailure)
    {
        var response = client.Execute(request);
        if (logFailure)
        {
            LogFailure(client, request, response, logger);
        }

        return response;
    }

    /// <summary>
    /// Sends the request, or returns the response kept for the same URI within <paramref name="duration"/>.
    /// </summary>
    public static RestResponse<T> CachedExecute<T>(this RestClient client, RestRequest request, ILogger logger, IAppCache appCache, TimeSpan duration)
    {
        return appCache.GetOrAdd(client.BuildUri(request).ToString(), () =>
        {
            var response = client.Execute<T>(request);
            LogFailure(client, request, response, logger);
            return response;
        }, DateTimeOffset.Now.Add(duration));
    }

    /// <summary>
    /// Logs an error naming the request's method, URI and error message when the response is not successful.
    /// </summary>
    private static void LogFailure(RestClient client, RestRequest request, RestResponse response, ILogger logger)
    {
        if (!response.IsSuccessful)
        {
            logger.Error(response.ErrorException, "Request [{Method}] {Uri} failed: {ErrorMessage}", request.Method, client.BuildUri(request), response.ErrorMessage);
        }
    }
}
