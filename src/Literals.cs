/*
 * Shared string constants in one place: key names for player fields, storage names, and text and
 * object names used by the interface.
 */
using UnityEngine;

public class Literals{
    /// <summary>
    /// These key strings equal the matching PlayerStructure property names, so a key and its
    /// property read the same.
    /// </summary>
    public static readonly string name = "name";
    public static readonly string id = "id";
    public static readonly string playerPosition = "playerPosition";
    public static readonly string totalAmountHave = "totalAmountHave";
    public static readonly string hasDabbo = "hasDabbo";
    public static readonly string profilePictureID = "profilePictureID";
    public static readonly string isPlayingAsGuest = "isPlayingAsGuest";

    public static readonly string API_KEY = "YOUR_API_KEY";
    public static readonly string SECRET_KEY = "YOUR_SECRET_KEY";

    /// <summary>
    /// Names for a database, its collection and two field keys.
    /// </summary>
    public static readonly string DB_NAME = "JackpotTeenPati";
    public static readonly string DB_COLLECTION = "FacebookUsers";
    public static readonly string FB_ID = "FACEBOOK_ID";
    public static readonly string USER_SCORE = "USER_SCORE";

    /// <summary>
    /// Messages shown to the user while connecting, joining or waiting; the last three entries are
    /// names rather than messages.
    /// </summary>
    public static readonly string NETWORk_CONNECT_MESSAGE= "Sign In To The Network";
    public static readonly string JOINING_ROOM_MESSAGE = "Joining room";
    public static readonly string FB_CONNECT_MESSAGE = "Sign In To The Facebook..";
    public static readonly string PLEASE_WAIT = "Please wait";
    public static readonly string CONTROL_PANEL = "GameButton";
    public static readonly string PROGRESS_POPUP = "Popup";
    public static readonly string DABBO = "Dabbo";
}
