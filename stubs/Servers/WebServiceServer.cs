// Stand-in for the game's PHP web service (/games/index.php/service/...) on HttpListener: accounts,
// their rooms and dealers, chips, hands won and chip requests, kept in a JSON data file that every
// change is written to at once. Answers are JSON as WebService's callers read them with MiniJSON.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class WebServiceServer
{
    const string Token = "123456";

    public static void Start(string url, string dataFile)
    {
        Uri uri = new Uri(url);
        string path = uri.AbsolutePath.EndsWith("/") ? uri.AbsolutePath : uri.AbsolutePath + "/";
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + uri.Port + path);
        listener.Start();
        JObject data = JObject.Parse(File.ReadAllText(dataFile));
        Thread loop = new Thread(() =>
        {
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                Task.Run(() => Serve(context, path, data, dataFile));
            }
        });
        loop.IsBackground = true;
        loop.Start();
    }

    static void Serve(HttpListenerContext context, string path, JObject data, string dataFile)
    {
        string endpoint = context.Request.Url.AbsolutePath.Substring(path.Length).Trim('/');
        int status = 200;
        JObject answer;
        lock (data)
        {
            answer = Answer(endpoint, context.Request.QueryString, data, ref status);
            if (endpoint != "login" && (bool)answer["result"])
                File.WriteAllText(dataFile, data.ToString(Formatting.Indented));
        }
        byte[] body = Encoding.UTF8.GetBytes(answer.ToString(Formatting.None));
        context.Response.StatusCode = status;
        context.Response.ContentType = "application/json";
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
    }

    static JObject Reply(object result, object msg)
    {
        return new JObject { ["result"] = JToken.FromObject(result), ["msg"] = JToken.FromObject(msg) };
    }

    static JObject Find(JObject data, string list, string key, string value)
    {
        return data[list].Children<JObject>().FirstOrDefault(o => (string)o[key] == value);
    }

    static JObject Answer(string endpoint, NameValueCollection q, JObject data, ref int status)
    {
        if (endpoint == "login")
        {
            JObject user = Find(data, "users", "user_name", q["user_name"]);
            if (user == null || (string)user["password"] != q["password"]) return Reply(false, "Invalid user name or password.");
            if (!(bool)user["active"]) return Reply(false, "Account not activated.");
            JArray rooms = new JArray();
            foreach (JToken id in user["rooms"])
            {
                JObject room = Find(data, "rooms", "room_id", (string)id);
                JObject dealer = Find(data, "dealers", "dealer_id", (string)room["dealer_id"]);
                rooms.Add(new JObject { ["dealer_id"] = dealer["dealer_id"], ["dealer_name"] = dealer["dealer_name"], ["DealerPercentage"] = dealer["DealerPercentage"],
                    ["DealerMoney"] = dealer["DealerMoney"], ["room_name"] = room["room_name"], ["room_id"] = room["room_id"], ["boot_amount"] = room["boot_amount"] });
            }
            // The callers compare result.ToString() with "true", so it is the string, not the bool.
            return Reply("true", new JObject { ["Name"] = user["Name"], ["user_id"] = user["user_id"], ["TotalMoney"] = user["TotalMoney"], ["room"] = rooms });
        }
        if (endpoint == "registration_store")
        {
            if (string.IsNullOrEmpty(q["user_name"]) || string.IsNullOrEmpty(q["password"])) return Reply(false, "User name and password are required.");
            if (Find(data, "users", "user_name", q["user_name"]) != null) return Reply(false, "User name already taken.");
            JArray users = (JArray)data["users"];
            int id = users.Select(u => (int)u["user_id"]).DefaultIfEmpty(0).Max() + 1;
            users.Add(new JObject { ["user_id"] = id, ["user_name"] = q["user_name"], ["password"] = q["password"], ["Name"] = q["name"], ["email"] = q["email"],
                ["dob"] = q["dob"], ["gender"] = q["gender"], ["role"] = q["role"], ["active"] = false, ["TotalMoney"] = 0, ["hands_won"] = 0, ["rooms"] = new JArray() });
            return Reply(true, id);
        }
        if (endpoint != "tm" && endpoint != "dealer_tm" && endpoint != "thw" && endpoint != "req_mon")
        {
            status = 404;
            return Reply(false, "No such service.");
        }
        if (q["token"] != Token)
        {
            status = 403;
            return Reply(false, "Invalid token.");
        }
        bool dealerMoney = endpoint == "dealer_tm";
        JObject who = dealerMoney ? Find(data, "dealers", "dealer_id", q["uid"]) : Find(data, "users", "user_id", q["uid"]);
        if (who == null) return Reply(false, dealerMoney ? "No such dealer." : "No such user.");
        if (endpoint == "thw")
        {
            who["hands_won"] = (int)who["hands_won"] + 1;
            return Reply(true, who["hands_won"]);
        }
        long amount;
        if (!long.TryParse(q["amt"], out amount)) return Reply(false, "Invalid amount.");
        if (endpoint == "req_mon")
        {
            // The request goes to the dealer of the user's first room.
            JToken firstRoom = who["rooms"].FirstOrDefault();
            JObject room = firstRoom == null ? null : Find(data, "rooms", "room_id", (string)firstRoom);
            JObject dealer = room == null ? null : Find(data, "dealers", "dealer_id", (string)room["dealer_id"]);
            if (dealer == null || (long)dealer["DealerMoney"] < amount) return Reply(false, "Insufficient dealer fund.");
            ((JArray)data["requests"]).Add(new JObject { ["user_id"] = who["user_id"], ["dealer_id"] = dealer["dealer_id"], ["amount"] = amount, ["time"] = DateTime.UtcNow.ToString("o") });
            return Reply(true, "Done.");
        }
        // add=1 adds amt to the money, else amt is the new total.
        string field = dealerMoney ? "DealerMoney" : "TotalMoney";
        who[field] = q["add"] == "1" ? (long)who[field] + amount : amount;
        return Reply(true, who[field]);
    }
}
