// Stand-in chat server: a loopback IRC server speaking enough of Twitch's IRC for TwitchIRC (PASS, NICK, JOIN, PING, relayed PRIVMSG) (working replacement).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Servers
{
    public partial class ChatServer
    {
        public sealed class ChatMessage
        {
            public string User;
            public string Channel;
            public string Text;
        }

        private sealed class Client
        {
            public TcpClient Tcp;
            public StreamWriter Writer;
            public string Nick = "";
            public string Pass = "";
            public readonly HashSet<string> Channels = new HashSet<string>();
        }

        private const string ServerName = "tmi.twitch.tv";

        private readonly int requestedPort;
        private readonly object sync = new object();
        private readonly List<Client> clients = new List<Client>();
        private readonly List<string> receivedLines = new List<string>();
        private readonly List<ChatMessage> messages = new List<ChatMessage>();
        private TcpListener listener;

        public ChatServer(int port = 0)
        {
            requestedPort = port;
        }

        public string Host => "127.0.0.1";

        public int Port { get; private set; }

        public bool IsRunning => listener != null;

        // Every line the clients have sent, in order, each once the server has handled it.
        public IReadOnlyList<string> ReceivedLines
        {
            get
            {
                lock (sync)
                {
                    return receivedLines.ToArray();
                }
            }
        }

        // Every chat line in a channel, from clients and from Say.
        public IReadOnlyList<ChatMessage> Messages
        {
            get
            {
                lock (sync)
                {
                    return messages.ToArray();
                }
            }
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
            new Thread(() => AcceptLoop(running)) { IsBackground = true, Name = "ChatServer" }.Start();
        }

        public void Stop()
        {
            var running = listener;
            listener = null;
            running?.Stop();
            Client[] open;
            lock (sync)
            {
                open = clients.ToArray();
                clients.Clear();
            }
            foreach (var client in open)
            {
                client.Tcp.Close();
            }
        }

        // Sends a chat line into the channel as the viewer user, to every client joined there.
        public void Say(string user, string channel, string text)
        {
            string ch = Channel(channel);
            lock (sync)
            {
                messages.Add(new ChatMessage { User = user, Channel = ch, Text = text });
            }
            Broadcast(ch, null, Prefix(user) + " PRIVMSG " + ch + " :" + text);
        }

        private void AcceptLoop(TcpListener running)
        {
            while (true)
            {
                TcpClient tcp;
                try
                {
                    tcp = running.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                var client = new Client { Tcp = tcp };
                new Thread(() => Serve(client)) { IsBackground = true, Name = "ChatServer client" }.Start();
            }
        }

        private void Serve(Client client)
        {
            try
            {
                var encoding = new UTF8Encoding(false);
                var stream = client.Tcp.GetStream();
                client.Writer = new StreamWriter(stream, encoding) { NewLine = "\r\n", AutoFlush = true };
                lock (sync)
                {
                    clients.Add(client);
                }
                var reader = new StreamReader(stream, encoding);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    bool open = Handle(client, line);
                    lock (sync)
                    {
                        receivedLines.Add(line);
                    }
                    if (!open)
                    {
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                lock (sync)
                {
                    clients.Remove(client);
                }
                client.Tcp.Close();
            }
        }

        private bool Handle(Client client, string line)
        {
            string command = line;
            string rest = "";
            int space = line.IndexOf(' ');
            if (space >= 0)
            {
                command = line.Substring(0, space);
                rest = line.Substring(space + 1);
            }
            switch (command.ToUpperInvariant())
            {
                case "PASS":
                    client.Pass = rest;
                    break;
                case "NICK":
                    client.Nick = rest.Trim().ToLowerInvariant();
                    // Only the 001 welcome is sent, and PASS is never checked, so any token logs
                    // in. Twitch also sends further welcome numerics and answers a bad token with
                    // a "Login authentication failed" NOTICE.
                    Send(client, ":" + ServerName + " 001 " + client.Nick + " :Welcome, GLHF!");
                    break;
                case "JOIN":
                    foreach (var name in rest.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        string ch = Channel(name);
                        lock (sync)
                        {
                            client.Channels.Add(ch);
                        }
                        // Only the JOIN echo is sent. Twitch follows it with the 353 and 366
                        // name-list replies.
                        Send(client, Prefix(client.Nick) + " JOIN " + ch);
                    }
                    break;
                case "PART":
                    lock (sync)
                    {
                        client.Channels.Remove(Channel(rest.Split(' ')[0]));
                    }
                    break;
                case "PING":
                    Send(client, "PONG " + (rest.Length > 0 ? rest : ":" + ServerName));
                    break;
                case "PRIVMSG":
                    int colon = rest.IndexOf(" :", StringComparison.Ordinal);
                    if (colon > 0)
                    {
                        string ch = Channel(rest.Substring(0, colon));
                        string text = rest.Substring(colon + 2);
                        lock (sync)
                        {
                            messages.Add(new ChatMessage { User = client.Nick, Channel = ch, Text = text });
                        }
                        Broadcast(ch, client, Prefix(client.Nick) + " PRIVMSG " + ch + " :" + text);
                    }
                    break;
                case "QUIT":
                    return false;
            }
            // Any other command, including CAP REQ, gets no reply here. Twitch answers a
            // capability request with CAP * ACK or NAK.
            return true;
        }

        private void Broadcast(string channel, Client except, string line)
        {
            foreach (var client in Snapshot())
            {
                bool member;
                lock (sync)
                {
                    member = client.Channels.Contains(channel);
                }
                if (member && client != except)
                {
                    Send(client, line);
                }
            }
        }

        private Client[] Snapshot()
        {
            lock (sync)
            {
                return clients.ToArray();
            }
        }

        private static void Send(Client client, string line)
        {
            try
            {
                lock (client)
                {
                    client.Writer.WriteLine(line);
                }
            }
            catch (Exception)
            {
            }
        }

        private static string Prefix(string user)
        {
            return ":" + user + "!" + user + "@" + user + "." + ServerName;
        }

        private static string Channel(string name)
        {
            string trimmed = (name ?? "").Trim().TrimStart('#').ToLowerInvariant();
            return "#" + trimmed;
        }
    }
}
