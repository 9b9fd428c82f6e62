/// <summary>
/// Handles a ChatCommand and returns a string.
/// </summary>
public interface IChatCommandHandler
{
	string HandleCommand(ChatCommand command);
}
