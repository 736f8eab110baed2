using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using StbImageWriteSharp;
using ZXing;
using ZXing.Common;

/// <summary>
/// The outside world of a test: the servers stand-in on a free port of this machine, reached by
/// the app's own URLs through the proxy setting, a test's own one-answer server, and QR pictures.
/// </summary>
public static class Net
{
    private static readonly int s_servers = Servers.Start(0);

    /// <summary>The app's requests go to the servers stand-in.</summary>
    public static void UseServers()
    {
        UseProxy(s_servers);
    }

    public static void UseProxy(int port)
    {
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
        WebRequest.DefaultWebProxy = HttpClient.DefaultProxy;
    }

    /// <summary>A port of this machine where nothing listens.</summary>
    public static int ClosedPort()
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    /// <summary>A server of the test's own that gives every request the same answer, or, for null,
    /// holds the connection for a second and a half and closes it without one.</summary>
    public static TcpListener OneAnswer(string body)
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        new Thread(() =>
        {
            try
            {
                while (true)
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    {
                        if (body == null)
                        {
                            Thread.Sleep(1500);
                            continue;
                        }
                        client.GetStream().Read(new byte[65536], 0, 65536);
                        byte[] content = Encoding.UTF8.GetBytes(body);
                        byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n");
                        client.GetStream().Write(head, 0, head.Length);
                        client.GetStream().Write(content, 0, content.Length);
                    }
                }
            }
            catch (SocketException)
            {
            }
        }) { IsBackground = true }.Start();
        UseProxy(((IPEndPoint)listener.LocalEndpoint).Port);
        return listener;
    }

    /// <summary>A PNG file of a QR code that says the text, 300 pixels square.</summary>
    public static string QrPng(string text)
    {
        BarcodeWriterPixelData writer = new BarcodeWriterPixelData
        {
            Format = BarcodeFormat.QR_CODE,
            Options = new EncodingOptions { Width = 300, Height = 300, Margin = 2 }
        };
        ZXing.Rendering.PixelData data = writer.Write(text);
        byte[] rgba = new byte[data.Pixels.Length];
        for (int i = 0; i < rgba.Length; i += 4)
        {
            rgba[i] = data.Pixels[i + 2];
            rgba[i + 1] = data.Pixels[i + 1];
            rgba[i + 2] = data.Pixels[i];
            rgba[i + 3] = 255;
        }
        string path = Path.Combine(Path.GetTempPath(), "arcards-tests", "qr-" + Guid.NewGuid().ToString("N") + ".png");
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        using (FileStream f = File.Create(path))
            new ImageWriter().WritePng(rgba, data.Width, data.Height, ColorComponents.RedGreenBlueAlpha, f);
        return path;
    }
}
