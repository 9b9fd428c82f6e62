/*
 * Reads raw IRC lines from TwitchIRC and cuts out the sender name and message text. Messages that
 * start with commandStart become a ChatCommand, which is passed to every handler, and any
 * non-empty reply is whispered back to the sender. The handlers are built in Start.
 */
using System.Linq;
using UnityEngine;

public class CommandParser : MonoBehaviour
{
    private IChatCommandHandler[] handlers;
    [SerializeField] private readonly string commandStart = "!";
    [SerializeField] private TwitchIRC irc;

    void Start()
    {
        irc.messageRecievedEvent.AddListener(msgReceived);
        handlers = new IChatCommandHandler[]
        {
            new VoteEventCommand(FindObjectOfType<VotingManager>())
        };
    }
    
    private void msgReceived(string msg)
    {
        int startpos = msg.IndexOf("PRIVMSG #");
        // The 11 skips the 9 characters of "PRIVMSG #" plus the space and colon after the channel
        // name. For a channel of 3 characters, the text begins 14 characters past startpos.
        string msgValue = msg.Substring(startpos + irc.channelName.Length + 11);
        // The sender is the text between the leading character at index 0 and the first '!'.
        string userValue = msg.Substring(1, msg.IndexOf('!') - 1);
        
        Debug.Log(userValue);
        executeCommand(msgValue, userValue);
    }

    private void executeCommand(string msgString, string user)
    {
        if(!msgString.StartsWith(commandStart)) return;
        ChatCommand command = new ChatCommand();
        string[] split = msgString.Substring(commandStart.Length).Split(' ');

        command.User = user;
        // The command name is lower-cased, while the parameters keep their case.
        command.Command = split[0].ToLower();
        command.Parameters = split.Skip(1).ToArray();
        
        foreach (var handler in handlers)
        {
            var error = handler.HandleCommand(command);
            if (error != string.Empty)
            {
                irc.Whisper(command.User, error);
            }
        }
    }
}
