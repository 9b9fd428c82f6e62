// Twitch IRC chat client component: connects over TCP, joins the channel and raises the channel's chat lines on the main thread (working replacement).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.Events;

public partial class TwitchIRC : MonoBehaviour
{
    [Serializable]
    public class MsgEvent : UnityEvent<string>
    {
    }

    [SerializeField]
    private string server = "";

    [SerializeField]
    private int port = 6667;

    [SerializeField]
    private string nickName = "";

    [SerializeField]
    private string oauth = "";

    public string channelName = "";

    public MsgEvent messageRecievedEvent = new MsgEvent();

    private readonly object sync = new object();
    private readonly ConcurrentQueue<string> receivedLines = new ConcurrentQueue<string>();
    private readonly ConcurrentQueue<string> errors = new ConcurrentQueue<string>();
    private readonly List<string> pendingLines = new List<string>();
    private volatile TcpClient client;
    private StreamWriter writer;
    private bool started;

    private void Start()
    {
        started = true;
        Connect();
    }

    private void OnEnable()
    {
        if (started)
        {
            Connect();
        }
    }

    private void OnDisable()
    {
        Disconnect();
    }

    private void OnDestroy()
    {
        Disconnect();
    }

    private void Update()
    {
        while (errors.TryDequeue(out var error))
        {
            Debug.LogWarning("TwitchIRC: " + error);
        }
        while (receivedLines.TryDequeue(out var line))
        {
            messageRecievedEvent.Invoke(line);
        }
    }

    public void SendMsg(string msg)
    {
        SendCommand("PRIVMSG #" + channelName + " :" + msg);
    }

    public void Whisper(string user, string msg)
    {
        SendCommand("PRIVMSG #" + channelName + " :/w " + user + " " + msg);
    }

    public void SendCommand(string line)
    {
        lock (sync)
        {
            if (writer == null)
            {
                pendingLines.Add(line);
                return;
            }
            try
            {
                writer.WriteLine(line);
            }
            catch (Exception e)
            {
                errors.Enqueue(e.Message);
            }
        }
    }

    private void Connect()
    {
        if (string.IsNullOrEmpty(server))
        {
            Debug.LogWarning("TwitchIRC: no server set, not connecting");
            return;
        }
        lock (sync)
        {
            if (client != null)
            {
                return;
            }
            client = new TcpClient();
        }
        var tcp = client;
        string host = server;
        int hostPort = port;
        string nick = (nickName ?? "").ToLowerInvariant();
        string pass = oauth;
        string channel = (channelName ?? "").ToLowerInvariant();
        var thread = new Thread(() => Run(tcp, host, hostPort, nick, pass, channel)) { IsBackground = true, Name = "TwitchIRC" };
        thread.Start();
    }

    private void Run(TcpClient tcp, string host, int hostPort, string nick, string pass, string channel)
    {
        try
        {
            tcp.Connect(host, hostPort);
            var stream = tcp.GetStream();
            var encoding = new UTF8Encoding(false);
            var reader = new StreamReader(stream, encoding);
            lock (sync)
            {
                if (client != tcp)
                {
                    return;
                }
                writer = new StreamWriter(stream, encoding) { NewLine = "\r\n", AutoFlush = true };
                if (!string.IsNullOrEmpty(pass))
                {
                    writer.WriteLine("PASS " + pass);
                }
                writer.WriteLine("NICK " + nick);
                writer.WriteLine("JOIN #" + channel);
                foreach (var pending in pendingLines)
                {
                    writer.WriteLine(pending);
                }
                pendingLines.Clear();
            }
            string line;
            while (client == tcp && (line = reader.ReadLine()) != null)
            {
                if (line.StartsWith("PING", StringComparison.Ordinal))
                {
                    SendCommand("PONG" + line.Substring(4));
                }
                else if (line.Contains("PRIVMSG #"))
                {
                    receivedLines.Enqueue(line);
                }
            }
        }
        catch (Exception e)
        {
            if (client == tcp)
            {
                errors.Enqueue(e.Message);
            }
        }
        finally
        {
            lock (sync)
            {
                if (client == tcp)
                {
                    client = null;
                    writer = null;
                }
            }
            tcp.Close();
        }
    }

    private void Disconnect()
    {
        TcpClient tcp;
        lock (sync)
        {
            tcp = client;
            client = null;
            writer = null;
        }
        tcp?.Close();
    }
}
