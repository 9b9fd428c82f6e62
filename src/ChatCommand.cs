/// <summary>
/// Holds a chat command's user, its command string and its parameter strings.
/// </summary>
public struct ChatCommand
{
	public string User;

	public string Command;

	public string[] Parameters;
}
