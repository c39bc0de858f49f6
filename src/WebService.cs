/*
 * Calls the game's HTTP web service with Unity's WWW class, appending each request's path and
 * query to a base URL taken from an environment variable when set. Each public request method
 * first stores its optional callback in the shared callbackAction field and then starts
 * CallWebService, which copies that field so the callback stays tied to its own request. The
 * callback gets Success with the response text, or Error with the WWW error text. The class also
 * listens for the online-user result and asks for online users when R is pressed.
 */
using UnityEngine;
using System.Collections;
using com.shephertz.app42.gaming.multiplayer.client.events;
using com.shephertz.app42.gaming.multiplayer.client;
using com.shephertz.app42.gaming.multiplayer.client.command;

public class WebService : Singleton<WebService> {
    /// <summary>
    /// Falls back to a fixed base URL when the variable is unset; every path below is appended to
    /// it.
    /// </summary>
    static string url { get { return System.Environment.GetEnvironmentVariable("TEENPATTI_WEBSERVICE_URL") ?? "http://203.0.113.10/games/index.php/service/"; } }
    System.Action<CallbackStatus, string> callbackAction;

	// Use this for initialization
	void Start () {
	}

    void OnEnable()
    {
        ZoneRequestDelegate.onGetAllUserDone += OnGetAllUserDone;
    }

    void OnDisable()
    {
        ZoneRequestDelegate.onGetAllUserDone -= OnGetAllUserDone;
    }
	
	// Update is called once per frame
	void Update () {
        if(Input.GetKeyDown(KeyCode.R))
        {
            appwarp.GetInstance().GetOnlineUsers();
        }
	}


    // player//
    #region LOGIN
    public void LogIn(string userName, string password, System.Action<CallbackStatus, string> logInCallBack = null)
    {
        if (logInCallBack != null)
            callbackAction = logInCallBack;
        else
            callbackAction = null;
        // A null name or password becomes an empty string, and both are URL-escaped before being
        // joined into the query.
        StartCoroutine(CallWebService("login/?user_name=" + WWW.EscapeURL(userName ?? string.Empty) + "&password=" + WWW.EscapeURL(password ?? string.Empty)));
    }
    #endregion

    #region REGISTRATION
    public void Register(string perameterData, System.Action<CallbackStatus, string> registerCallBack = null)
    {
        if (registerCallBack != null)
            callbackAction = registerCallBack;
        else
            callbackAction = null;
        // perameterData goes in as is, so the caller must build and escape the query.
        StartCoroutine(CallWebService("registration_store/?" + perameterData));
    }
    #endregion

    #region ADD OR SUBTRACT TOTAL MONEY
    public void UpdateUserAmount(string userId, long amount, System.Action<CallbackStatus, string> updateAmountCallBack = null)
    {
        if (updateAmountCallBack != null)
            callbackAction = updateAmountCallBack;
        else
            callbackAction = null;
        // Apart from the path, add=0 here versus add=1 in UpdateDealerAmount is the only
        // difference between the two requests.
        string perameter = "token=123456&uid=" + userId + "&amt=" + amount + "&add=0";
        StartCoroutine(CallWebService("tm/?" + perameter));
    }
    #endregion

    #region DEALER MONEY
    public void UpdateDealerAmount(string userId, long amount, System.Action<CallbackStatus, string> updateAmountCallBack = null)
    {
        if (updateAmountCallBack != null)
            callbackAction = updateAmountCallBack;
        else
            callbackAction = null;
        string perameter = "token=123456&uid=" + userId + "&amt=" + amount + "&add=1";
        StartCoroutine(CallWebService("dealer_tm/?" + perameter));
    }
    #endregion

    #region UPDATE HAND WON
    public void UpdateUserHandWon(string userId, System.Action<CallbackStatus, string> updateHandWonCallBack = null)
    {
        if (updateHandWonCallBack != null)
            callbackAction = updateHandWonCallBack;
        else
            callbackAction = null;
        string perameter = "token=123456&uid=" + userId;
        StartCoroutine(CallWebService("thw/?" + perameter));
    }
    #endregion


    #region RECORD FOR REQUEST
    public void RequestForUserMoney(string userId, string amout, System.Action<CallbackStatus, string> requestAmountCallBack = null)
    {
        if (requestAmountCallBack != null)
            callbackAction = requestAmountCallBack;
        else
            callbackAction = null;
        string perameter = "token=123456&uid=" + userId + "&amt=" + amout;
        StartCoroutine(CallWebService("req_mon/?" + perameter));
    }
    #endregion

    private IEnumerator CallWebService(string root)
    {
        // Each request answers the callback it was started with, though another starts before it ends.
        System.Action<CallbackStatus, string> callback = callbackAction;
        // Logs only the part before '?', keeping query values such as the password out of the log:
        // "login/?user_name=a&password=b" logs as the base URL plus "login/".
        Debug.Log(url + root.Split('?')[0]);
        WWW web = new WWW(url + root);
        // Suspends until the download ends; without a callback the request still completes and is
        // disposed.
        yield return web;
        if (callback != null)
        {
            if (web.error == null)
                callback(CallbackStatus.Success, web.text);
            else
                callback(CallbackStatus.Error, web.error);
        }
        web.Dispose();
    }

	#region ONLINE USERS

    void OnGetAllUserDone(AllUsersEvent userEvent) {
        // Only a result of 0 walks the returned user names.
        if(userEvent.getResult() == 0) {
            foreach(string username in userEvent.getUserNames()) {
            }
        } else {
        }
    }
    #endregion

    public enum CallbackStatus
    {
        Success,
        Error
    }
}
