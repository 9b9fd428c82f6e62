using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Collects the names of the viewers seen in the Twitch chat and hands them out as survivor names,
/// each name once.
/// </summary>
public class ViewerNamePuller : GameObjectSingleton<ViewerNamePuller>
{
    [SerializeField]
    private TwitchIRC irc;

    private readonly List<string> viewerNames = new List<string>();
    private readonly HashSet<string> usedNames = new HashSet<string>();
    private TwitchIRC listenedIrc;

    public IEnumerable<string> ViewerNames => viewerNames;

    private void Start()
    {
        listen();
    }

    /// <summary>
    /// Null when every viewer seen so far already names a survivor.
    /// </summary>
    public string GetRandomViewerName()
    {
        listen();
        var unusedNames = viewerNames.Where(n => !usedNames.Contains(n)).ToArray();
        if (unusedNames.Length == 0)
            return null;

        var name = unusedNames[Random.Range(0, unusedNames.Length)];
        usedNames.Add(name);
        return name;
    }

    public void AddViewer(string viewerName)
    {
        if (!string.IsNullOrEmpty(viewerName) && !viewerNames.Contains(viewerName))
            viewerNames.Add(viewerName);
    }

    private void listen()
    {
        if (irc == null)
            irc = FindObjectOfType<TwitchIRC>();
        if (irc == null || irc == listenedIrc)
            return;

        if (listenedIrc != null)
            listenedIrc.messageRecievedEvent.RemoveListener(OnMessageReceived);
        irc.messageRecievedEvent.AddListener(OnMessageReceived);
        listenedIrc = irc;
    }

    /// <summary>
    /// Reads the sender of chat and join lines, ":name!name@name.tmi.twitch.tv PRIVMSG #channel :text".
    /// </summary>
    private void OnMessageReceived(string line)
    {
        if (!line.StartsWith(":") || !(line.Contains(" PRIVMSG #") || line.Contains(" JOIN #")))
            return;
        var nameEnd = line.IndexOf('!');
        if (nameEnd <= 1)
            return;
        AddViewer(line.Substring(1, nameEnd - 1));
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (listenedIrc != null)
            listenedIrc.messageRecievedEvent.RemoveListener(OnMessageReceived);
    }
}
