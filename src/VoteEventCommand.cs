/// <summary>
/// Handles "!vote x" in chat: hands the viewer's vote to the running voting and answers when it
/// cannot be counted.
/// </summary>
public class VoteEventCommand : IChatCommandHandler
{
    private const string CommandName = "vote";

    private readonly VotingManager votingManager;

    public VoteEventCommand(VotingManager votingManager)
    {
        this.votingManager = votingManager;
    }

    public string HandleCommand(ChatCommand command)
    {
        if (command.Command != CommandName)
            return string.Empty;

        if (votingManager == null || !votingManager.IsVotingActive)
            return "There is no voting in progress.";

        var options = votingManager.CurrentVotingEvent.OptionsDescription;
        if (command.Parameters == null || command.Parameters.Length == 0)
            return "Vote with !vote x, options: " + options;

        if (!votingManager.AddVote(new Vote(command.User, command.Parameters[0])))
            return "Your vote was not counted (one vote each), options: " + options;

        return string.Empty;
    }
}
