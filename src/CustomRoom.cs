/// <summary>
/// Holds one room's dealer details, name, id and boot amount, all as strings.
/// </summary>
public class CustomRoom
{
    public string dealerId;
    public string dealerName;
    public string dealerPercentage;
    public string dealerMoney;
    public string roomName;
    public string roomId;
    public string bootAmount;
}
