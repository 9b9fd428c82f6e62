/// <summary>
/// One viewer's vote in a chat voting: who voted and the option as typed.
/// </summary>
public class Vote
{
    public Vote(string viewer, string choiceString)
    {
        Viewer = viewer;
        ChoiceString = choiceString;
    }

    public string Viewer { get; }

    public string ChoiceString { get; }
}
