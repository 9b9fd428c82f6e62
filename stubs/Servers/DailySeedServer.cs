// Stand-in server for the daily-mode seed: a loopback HTTP server answering {"seed","started","version"} computed from the current UTC date (working replacement).
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Servers
{
    public partial class DailySeedServer
    {
        private readonly int requestedPort;
        private TcpListener listener;
        private Thread acceptThread;
        private int requests;

        public DailySeedServer(int port = 0)
        {
            requestedPort = port;
        }

        public int Port { get; private set; }

        // The address to give DailyModeController's dailyInfoProvider; every GET path gets the same answer.
        public string Url => "http://127.0.0.1:" + Port.ToString(CultureInfo.InvariantCulture) + "/dd-seed";

        // The lowest client version code that may play the day (DailyModePanel compares it with the client's).
        public int Version { get; set; } = 1;

        public Func<DateTime> UtcNow { get; set; } = () => DateTime.UtcNow;

        public bool IsRunning => listener != null;

        public static int SeedFor(DateTime utcDate)
        {
            byte[] hash = SHA256.HashData(Encoding.ASCII.GetBytes(utcDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)));
            return BitConverter.ToInt32(hash, 0) & int.MaxValue;
        }

        public static string StartedFor(DateTime utcDate)
        {
            return utcDate.Date.ToString("s", CultureInfo.InvariantCulture) + ".000Z";
        }

        public string CurrentJson()
        {
            DateTime today = UtcNow().Date;
            return "{\"seed\":" + SeedFor(today).ToString(CultureInfo.InvariantCulture)
                + ",\"started\":\"" + StartedFor(today)
                + "\",\"version\":" + Version.ToString(CultureInfo.InvariantCulture) + "}";
        }

        public void Start()
        {
            if (listener != null)
            {
                return;
            }
            listener = new TcpListener(IPAddress.Loopback, requestedPort);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            var running = listener;
            acceptThread = new Thread(() => AcceptLoop(running)) { IsBackground = true, Name = "DailySeedServer" };
            acceptThread.Start();
        }

        public void Stop()
        {
            var running = listener;
            listener = null;
            running?.Stop();
        }

        private void AcceptLoop(TcpListener running)
        {
            while (true)
            {
                TcpClient connection;
                try
                {
                    connection = running.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                Task.Run(() => Serve(connection));
            }
        }

        private void Serve(TcpClient connection)
        {
            using (connection)
            {
                try
                {
                    var stream = connection.GetStream();
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    string requestLine = reader.ReadLine();
                    string header;
                    while (!string.IsNullOrEmpty(header = reader.ReadLine()))
                    {
                    }
                    string method = requestLine?.Split(' ')[0] ?? "";
                    Interlocked.Increment(ref requests);
                    if (method == "GET")
                    {
                        Respond(stream, "200 OK", CurrentJson());
                    }
                    else
                    {
                        Respond(stream, "405 Method Not Allowed", "{}");
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        private static void Respond(Stream stream, string status, string json)
        {
            byte[] body = Encoding.UTF8.GetBytes(json);
            string head = "HTTP/1.1 " + status + "\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: "
                + body.Length.ToString(CultureInfo.InvariantCulture) + "\r\nConnection: close\r\n\r\n";
            byte[] headBytes = Encoding.ASCII.GetBytes(head);
            stream.Write(headBytes, 0, headBytes.Length);
            stream.Write(body, 0, body.Length);
            stream.Flush();
        }
    }
}
