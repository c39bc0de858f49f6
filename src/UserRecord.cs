/// <summary>
/// One player's stored record in App42 storage: the Facebook id and the chips score.
/// </summary>
public class UserRecord
{
	public string FACEBOOK_ID;
	public long USER_SCORE;
}
