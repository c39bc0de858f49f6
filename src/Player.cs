/// <summary>
/// A player at the Photon table.
/// </summary>
public class Player
{
}
