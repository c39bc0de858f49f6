// Stand-in for the Facebook SDK for Unity (a sign-in service, not rebuilt). The signed-in user and
// the friend list come from the local JSON file named by the setting TEENPATTI_FACEBOOK:
//   { "user":    { "id", "first_name", "last_name", "email", "picture" },
//     "friends": [ { "id", "first_name", "last_name", "picture", "installed" }, ... ] }
// With no setting or no file the sign-in is refused. Answers come back at once.
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace Facebook
{
    public enum HttpMethod { GET }
}

public class FBResult
{
    /// <summary>The answer's JSON; null when Error is set.</summary>
    public string Text { get; private set; }
    public string Error { get; private set; }

    internal FBResult(string text, string error)
    {
        Text = text;
        Error = error;
    }
}

public delegate void FacebookDelegate(FBResult result);

public static class FB
{
    static JObject account;

    public static bool IsLoggedIn { get { return account != null; } }

    /// <summary>Signs in the account of the TEENPATTI_FACEBOOK file; refused when there is none.</summary>
    public static void Login(string scope, FacebookDelegate callback)
    {
        string path = Environment.GetEnvironmentVariable("TEENPATTI_FACEBOOK");
        account = !string.IsNullOrEmpty(path) && File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : null;
        callback(new FBResult(null, IsLoggedIn ? null : "Sign-in refused: no Facebook account (TEENPATTI_FACEBOOK)"));
    }

    /// <summary>Answers "/me" (the user) and "/me/friends" ({"data": friends}); the query's fields are ignored.</summary>
    public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback)
    {
        string path = query.Split('?')[0];
        JToken answer = null;
        if (IsLoggedIn && path == "/me") answer = account["user"];
        if (IsLoggedIn && path == "/me/friends") answer = new JObject(new JProperty("data", account["friends"] ?? new JArray()));
        callback(answer == null ? new FBResult(null, "Graph API cannot answer " + query) : new FBResult(answer.ToString(), null));
    }
}
