/*
 * Serves bundle text over HTTP on the loopback address for the life of one test. The constructor
 * takes a free port and points GAME_SERVER_URL at it. A background Serve loop answers each request
 * from Files, and Dispose restores the earlier variable and stops the listener, which ends the
 * loop.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

/// <summary>
/// A bundle server for one test on a free local port, set as the GAME_SERVER_URL setting while it
/// lives: GET /bundles/&lt;name&gt; answers Files[name], or 404. Not listening: a server that is down.
/// </summary>
internal sealed class BundleServer : IDisposable
{
    private readonly HttpListener _listener = new HttpListener();
    /// <summary>
    /// Read when the field is initialised, so Dispose can put it back. Setting it back to null
    /// removes the variable.
    /// </summary>
    private readonly string _previousUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
    public readonly Dictionary<string, string> Files = new Dictionary<string, string>();

    public BundleServer(bool listening = true)
    {
        // Port 0 lets the system pick a free port. The probe is stopped so that the HttpListener,
        // or nothing, can take the port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        // Without listening, the URL still names the free port but nothing answers there, which
        // mimics a server that is down.
        if (listening)
        {
            _listener.Prefixes.Add(url + "/");
            _listener.Start();
            Task.Run(Serve);
        }
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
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
            catch (Exception)
            {
                // Stopping the listener fails the pending wait, and returning here ends the loop.
                return;
            }
            string body;
            lock (Files)
                Files.TryGetValue(context.Request.Url.AbsolutePath.Replace("/bundles/", ""), out body);
            // A missing key gives a 404 with an empty body.
            context.Response.StatusCode = body == null ? 404 : 200;
            byte[] bytes = Encoding.UTF8.GetBytes(body ?? "");
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", _previousUrl);
        if (_listener.IsListening)
            _listener.Stop();
    }
}
