/// <summary>
/// Value record of one chat entry, holding its state, message text and sender as strings.
/// </summary>
public struct ChatHistory
{
    public string state;
    public string message;
    public string sender;

    public ChatHistory(string state, string message, string sender)
    {
        this.state = state;
        this.message = message;
        this.sender = sender;
    }
}
