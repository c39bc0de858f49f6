/// <summary>
/// A Facebook friend of the signed-in user, as FacebookManager reads the friend list.
/// </summary>
public struct FacebookFriend
{
	public string id;
	public string firstName;
	public string lastName;
	public string userName;
	public string profilePictureLink;
	public bool isAppInstalled;
	public string email;
	public string gender;

	public FacebookFriend(string id, string firstName, string lastName, string userName, string profilePictureLink, bool isAppInstalled, string email, string gender)
	{
		this.id = id;
		this.firstName = firstName;
		this.lastName = lastName;
		this.userName = userName;
		this.profilePictureLink = profilePictureLink;
		this.isAppInstalled = isAppInstalled;
		this.email = email;
		this.gender = gender;
	}
}
