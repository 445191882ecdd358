/*
 * Answers every HTTP request on a loopback port with the same body, from a background thread that
 * loops on GetContext until Dispose closes the listener and the pending call throws. The port
 * comes from briefly binding a TcpListener to port 0, which lets the OS pick a free one; Address
 * joins that port with the given path.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Docs.Excel.Tests
{
    /// <summary>
    /// Serves one body on a free port of 127.0.0.1 to every request, until it is disposed.
    /// </summary>
    internal sealed class LocalServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        public readonly Uri Address;

        public LocalServer(byte[] body, string path)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Address = new Uri("http://127.0.0.1:" + port + "/" + path);
            Thread server = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext context = listener.GetContext();
                        // Every request gets the whole body, whatever its path; the length is set
                        // before writing because HttpListener needs it before the first byte is
                        // sent.
                        context.Response.ContentLength64 = body.Length;
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                }
                catch (Exception)
                {
                    // The listener was closed.
                }
            });
            // A background thread does not keep the test process alive after the tests finish.
            server.IsBackground = true;
            server.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
