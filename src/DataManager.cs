/*
 * Holds per-player match state in a value-type record, and saves local profile data and chat text
 * templates through PlayerPrefs. PlayerStructure is a plain bag of properties over private fields.
 * Because it is a struct, each assignment or list read gives a copy, so changes must be written
 * back. DataManager publishes a static instance in Awake and seeds the templates there on first
 * run, so other code should reach it only after Awake. Templates live under numbered keys from 1
 * up to a stored count, and the profile properties read PlayerPrefs on every get instead of
 * trusting their cached fields.
 */
using System.Collections.Generic;
using UnityEngine;

public struct PlayerStructure
{
    string _id, _facebookId, _roomId;

    int _playerPosition, _playerLocalPosition;

    bool _hasDabbo, _isMyTurn, _isPlaying;

    string _name, _firstName, _lastName, _email;

    float _totalTokenHave, _tokenSpent;

    int _level, _bootAmount;

    int _blindLimit, _currentBlind;

    int _timerLimit, _currentTimerTick;
    bool _isPlayingAsGuest;

    string _profilePictureID;

    int _handsWon, _handsPlayed;

    /// <summary>
    /// Chains to this() so every field starts at its default (null, 0, false) before the property
    /// setters run. Fields not passed in, such as facebookId, level or the blind and timer values,
    /// keep those defaults. roomId defaults to an empty string, not null.
    /// </summary>
    public PlayerStructure(string id, string userName, int playerPos, int playerLocalPos, float amountHave, bool isPlayingAsGuest,string profilePicture, string roomId="") : this()
    {
        this.id = id;
        this.name = userName;
        playerPosition = playerPos;
        playerLocalPosition = playerLocalPos;
        totalAmountHave = amountHave;
        this.isPlayingAsGuest = isPlayingAsGuest;
        profilePictureID = profilePicture;
        this.roomId = roomId;
    }
    public string id
    {
        get { return _id; }
        set { _id = value; }
    }

    public string facebookId
    {
        get { return _facebookId; }
        set { _facebookId = value; }
    }


    public string roomId
    {
        get { return _roomId; }
        set { _roomId = value; }
    }

    public int playerPosition
    {
        get { return _playerPosition; }
        set { _playerPosition = value; }
    }

    public int playerLocalPosition
    {
        get { return _playerLocalPosition; }
        set { _playerLocalPosition = value; }
    }

    public bool hasDabbo
    {
        get { return _hasDabbo; }
        set { _hasDabbo = value; }
    }

    public bool isMyTurn
    {
        get { return _isMyTurn; }
        set { _isMyTurn = value; }
    }

    public bool isPlaying
    {
        get { return _isPlaying; }
        set { _isPlaying = value; }
    }

    public string name
    {
        get { return _name; }
        set { _name = value; }
    }

    public string firstName
    {
        get { return _firstName; }
        set { _firstName = value; }
    }

    public string lastName
    {
        get { return _lastName; }
        set { _lastName = value; }
    }

    public string email
    {
        get { return _email; }
        set { _email = value; }
    }

    /// <summary>
    /// Named for an amount but backed by _totalTokenHave; the constructor's amountHave argument
    /// lands here.
    /// </summary>
    public float totalAmountHave
    {
        get { return _totalTokenHave; }
        set { _totalTokenHave = value; }
    }

    public float tokenSpent
    {
        get { return _tokenSpent; }
        set { _tokenSpent = value; }
    }


    public int level
    {
        get { return _level; }
        set { _level = value; }
    }

    public int bootAmount
    {
        get { return _bootAmount; }
        set { _bootAmount = value; }
    }

    /// <summary>
    /// Backed by _blindLimit. Likewise timerThreshold maps to _timerLimit and currentTimerTime to
    /// _currentTimerTick, so a field name and its property use different words.
    /// </summary>
    public int blindThreshold
    {
        get { return _blindLimit; }
        set { _blindLimit = value; }
    }

    public int currentBlind
    {
        get { return _currentBlind; }
        set { _currentBlind = value; }
    }

    public int timerThreshold
    {
        get { return _timerLimit; }
        set { _timerLimit = value; }
    }

    public int currentTimerTime
    {
        get { return _currentTimerTick; }
        set { _currentTimerTick = value; }
    }

    public bool isPlayingAsGuest
    {
        get { return _isPlayingAsGuest; }
        set { _isPlayingAsGuest = value; }
    }
    public string profilePictureID
    {
        get { return _profilePictureID; }
        set { _profilePictureID = value; }
    }

    public int handsWon
    {
        get { return _handsWon; }
        set { _handsWon = value; }
    }

    public int handsPlayed
    {
        get { return _handsPlayed; }
        set { _handsPlayed = value; }
    }
}

public class DataManager : Core.Base {

    /// <summary>
    /// Assigned in Awake, so it stays null until this component has woken, and a later
    /// DataManager's Awake replaces it.
    /// </summary>
    public static DataManager instance;

    /// <summary>
    /// Holds the last values read or written. The getters below refresh these from PlayerPrefs on
    /// every access, so the fields are not the source of truth.
    /// </summary>
    string _profileName;
    int _profilePictureID;
    float _userTokens;
    int _templateLength;


    /// <summary>
    /// PlayerPrefs key names. The template count uses _prefTemplateLength, while each template text
    /// uses the literal prefix "_prefTemplate" plus its 1-based id.
    /// </summary>
    string _prefProfileName = "ProfileName";
    string _prefProfilePictureID = "ProfilePictureID";
    string _prefUserToken = "UserTokens";
    string _prefTemplateLength = "TemplateLength";

    public string ProfileName
    {
        get
        {
            // Falls back to an empty string when nothing was ever saved; the fallback is not
            // written to PlayerPrefs.
            if (PlayerPrefs.HasKey(_prefProfileName))
            {
                _profileName = PlayerPrefs.GetString(_prefProfileName);
        }
        else
            _profileName = string.Empty;

            return _profileName;
        }
        set
        {
            _profileName = value;
            PlayerPrefs.SetString(_prefProfileName, value);
        }
    }

    public int ProfilePictureID
    {
        get
        {
            // An unset key yields picture id 1 rather than 0, and that default is not stored until
            // the setter runs.
            if (PlayerPrefs.HasKey(_prefProfilePictureID))
            {
                _profilePictureID = PlayerPrefs.GetInt(_prefProfilePictureID);
        }
        else
            _profilePictureID = 1;

            return _profilePictureID;
        }
        set
        {
            _profilePictureID = value;
            PlayerPrefs.SetInt(_prefProfilePictureID, value);
        }
    }

    public float UserTokens
    {
        get
        {
            if (PlayerPrefs.HasKey(_prefUserToken))
            {
                // Stored as text and parsed with float.Parse, so the setter must keep writing a
                // parseable string. With no key the balance reads as 30000 on every get until a
                // value is saved.
                _userTokens = float.Parse(PlayerPrefs.GetString(_prefUserToken));
        }
        else
            _userTokens = 30000f;

            return _userTokens;
        }
        set
        {
            _userTokens = value;
            // Concatenation turns the float into text, e.g. 1250.5 becomes "1250.5", which the
            // getter parses back.
            PlayerPrefs.SetString(_prefUserToken, "" + value);
        }
    }

    /// <summary>
    /// Kept only in memory and not tied to the TemplateLength PlayerPrefs key; the template methods
    /// read the stored count directly.
    /// </summary>
    public int TemplateLength { 
        get
        {
            return _templateLength;
        }

        set
        {
            _templateLength = value;
        }
    }


    // Use this for initialization
    public override void Awake() {

        // Calls base.Awake before publishing instance and seeding templates, so the base setup
        // comes first.
        base.Awake();

        instance = this;
        InsertDefaultTemplates();
    }

    /// <summary>
    /// Seeds seven default templates only when no count key exists, as on first run or after
    /// PlayerPrefs is cleared. Once the count exists, deleting templates never brings the defaults
    /// back. Ids run 1 to 7, so the texts land under "_prefTemplate1" to "_prefTemplate7" and the
    /// count is 7.
    /// </summary>
    void InsertDefaultTemplates()
    {
        if(!PlayerPrefs.HasKey(_prefTemplateLength))
        {
            List<string> _templates = new List<string>();
            _templates.Add("Hi All");
            _templates.Add("Well Played");
            _templates.Add("JackPotTeenPati Is Good Game");
            _templates.Add("Happy New Year");
            _templates.Add("Play Blind");
            _templates.Add("Please Play Fast");
            _templates.Add("The Fun Is Here");
            PlayerPrefs.SetInt(_prefTemplateLength, _templates.Count);
            for (int _templateID = 1; _templateID <= _templates.Count; _templateID++)
                PlayerPrefs.SetString("_prefTemplate" + _templateID, _templates[_templateID - 1]);
            Debug.Log(PlayerPrefs.GetInt(_prefTemplateLength));
        }
        
    }

    /// <summary>
    /// Walks ids from 1 to the stored count and skips ids whose key was deleted, so the returned
    /// texts and the ids appended to templatesIDs stay in step. Example: with count 7 and template
    /// 3 deleted, it returns six texts with ids 1, 2, 4, 5, 6, 7. The caller must pass a non-null
    /// list, which is appended to, not cleared.
    /// </summary>
    public List<string> GetAllTemplates(ref List<int> templatesIDs)
    {
        List<string> _templates = new List<string>();
        for (int _templateID = 1; _templateID <= PlayerPrefs.GetInt(_prefTemplateLength); _templateID++)
        {
            if (PlayerPrefs.HasKey("_prefTemplate" + _templateID))
            {
                _templates.Add(PlayerPrefs.GetString("_prefTemplate" + _templateID));
                templatesIDs.Add( _templateID);
            }
        }

        return _templates;
    }

    /// <summary>
    /// Appends at id count + 1 and raises the count, so deleted ids are never reused. With count 7
    /// and id 3 deleted, the new text goes to id 8 and the count becomes 8.
    /// </summary>
    public void AddNewTemplate(string templateText)
    {
        int _templateCount = PlayerPrefs.GetInt(_prefTemplateLength);
        PlayerPrefs.SetInt(_prefTemplateLength, _templateCount + 1);
        PlayerPrefs.SetString("_prefTemplate" + (_templateCount + 1), templateText);
    }

    /// <summary>
    /// Removes only the text key and leaves the count unchanged, so a gap remains that
    /// GetAllTemplates skips. index is the 1-based id from templatesIDs, not a position in the
    /// returned list.
    /// </summary>
    public void DeleteTemplate(int index)
    {
        if (PlayerPrefs.HasKey("_prefTemplate" + index))
            PlayerPrefs.DeleteKey("_prefTemplate" + index);
    }

    /// <summary>
    /// Adds amount to the current player's totalAmountHave and sends the total to the web service
    /// as a long, dropping any fraction: 1000.5 plus 250.75 gives 1251.25, sent as 1251. Neither
    /// iam nor UserTokens is changed here, and null is passed as the third argument.
    /// </summary>
    public void UpdateAmount(float amount)
    {
        float _newAmount = Singleton<GameManager>.Instance.iam.totalAmountHave + amount;
        Singleton<WebService>.Instance.UpdateUserAmount(Singleton<GameManager>.Instance.thisUserDBID, (long)_newAmount, null);
    }

}
