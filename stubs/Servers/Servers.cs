// Stand-in for the outside servers that the app calls, on one port of this machine. The app's
// URLs stay as written: runs reach this program through the standard http_proxy setting, so a
// request arrives with its whole URL, and the path decides who answers:
//   .../arCheck/checkkey.php   the activation server, a licence server: it refuses every key (0)
//   ...?app=life.time...       the time API: the current time as JSON, result.timestamp in Unix seconds
//   .../time.asp               the Beijing time page: "name=value;" fields, the date in 1-3, the time in 5-7
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public static class Servers
{
    /// <summary>Each request served: method, URL and form.</summary>
    public static readonly List<string> Served = new List<string>();

    /// <summary>Serves on 127.0.0.1 at the port (0 for a free one) until the process ends.</summary>
    public static int Start(int port)
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Thread accept = new Thread(() =>
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                ThreadPool.QueueUserWorkItem(_ => Serve(client));
            }
        });
        accept.IsBackground = true;
        accept.Start();
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    public static void Main(string[] args)
    {
        int port = Start(args.Length > 0 ? int.Parse(args[0]) : 8080);
        Console.WriteLine("servers on http://127.0.0.1:" + port);
        Thread.Sleep(Timeout.Infinite);
    }

    private static void Serve(TcpClient client)
    {
        using (client)
        {
            NetworkStream stream = client.GetStream();
            string head = ReadHead(stream);
            string[] request = head.Split(' ');
            int length = 0;
            foreach (string line in head.Split("\r\n"))
                if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                    length = int.Parse(line.Substring(15).Trim());
            byte[] body = new byte[length];
            for (int read = 0; read < length;)
                read += stream.Read(body, read, length - read);
            string target = request.Length > 1 ? request[1] : "/";
            string form = Encoding.UTF8.GetString(body);
            string answer = Answer(target, form);
            lock (Served)
                Served.Add(request[0] + " " + target + " " + form);
            Console.WriteLine(request[0] + " " + target + " -> " + (answer ?? "404"));
            string status = answer == null ? "404 Not Found" : "200 OK";
            byte[] content = Encoding.UTF8.GetBytes(answer ?? "not found");
            byte[] response = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: "
                + content.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(response, 0, response.Length);
            stream.Write(content, 0, content.Length);
        }
    }

    private static string ReadHead(Stream stream)
    {
        StringBuilder head = new StringBuilder();
        int b;
        while ((b = stream.ReadByte()) >= 0)
        {
            head.Append((char)b);
            if (head.Length >= 4 && head.ToString(head.Length - 4, 4) == "\r\n\r\n")
                break;
        }
        return head.ToString();
    }

    /// <summary>The answer for a request's URL, or null when nothing is served there.</summary>
    private static string Answer(string target, string form)
    {
        string path = target.Split('?')[0];
        DateTimeOffset now = DateTimeOffset.UtcNow;
        if (path.EndsWith("/arCheck/checkkey.php"))
            return "0";
        if (target.Contains("app=life.time"))
            return "{\"success\":\"1\",\"result\":{\"timestamp\":\"" + now.ToUnixTimeSeconds() + "\",\"datetime_1\":\""
                + now.ToOffset(TimeSpan.FromHours(8)).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "\"}}";
        if (path.EndsWith("/time.asp"))
        {
            DateTimeOffset bj = now.ToOffset(TimeSpan.FromHours(8));
            return string.Format("t0={0};\r\nnyear={1};\r\nnmonth={2};\r\nnday={3};\r\nnwday={4};\r\nnhrs={5};\r\nnmin={6};\r\nnsec={7};",
                now.ToUnixTimeMilliseconds(), bj.Year, bj.Month, bj.Day, (int)bj.DayOfWeek, bj.Hour, bj.Minute, bj.Second);
        }
        return null;
    }
}
