// Stand-in for a unit, the device that the client talks to; the device itself is not rebuilt here.
// It serves the unit's info on http://<ip>:80/api/v1/info and takes updates posted there.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Client.Stubs;

/// <summary>
/// Serves one unit's info over HTTP on port 80 of the given address until disposed.
/// </summary>
public sealed class FakeUnit : IDisposable
{
    private readonly HttpListener _listener = new();
    private JObject _info = new() { ["state"] = "Deactivated" };

    public FakeUnit(IPAddress ipAddress)
    {
        _listener.Prefixes.Add($"http://{ipAddress}:80/");
        _listener.Start();
        Task.Run(Serve);
    }

    private async Task Serve()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await _listener.GetContextAsync();
            }
            catch (Exception) when (!_listener.IsListening)
            {
                return;
            }

            var response = context.Response;
            if (context.Request.Url!.AbsolutePath != "/api/v1/info")
            {
                response.StatusCode = 404;
                response.Close();
                continue;
            }

            if (context.Request.HttpMethod == "POST")
            {
                using var reader = new StreamReader(context.Request.InputStream);
                var info = JObject.Parse(reader.ReadToEnd());
                info["state"] = "Activated";
                info["last activation"] = DateTime.Now;
                _info = info;
            }

            response.ContentType = "application/json";
            response.Close(Encoding.UTF8.GetBytes(_info.ToString()), false);
        }
    }

    public void Dispose() => _listener.Close();
}
