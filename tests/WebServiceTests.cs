/*
 * Calls the web service endpoints directly over HTTP and parses the replies with the game's
 * MiniJSON, so values are checked in the form the game sees them. Get starts the servers first and
 * asserts the status code. Effects are checked by rereading the shared data file.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>The web service stand-in's rules over real HTTP, read as the game's callers read them.</summary>
public class WebServiceTests
{
	static readonly HttpClient http = new HttpClient(new HttpClientHandler { UseProxy = false });

	static Dictionary<string, object> Get(string path, HttpStatusCode status = HttpStatusCode.OK)
	{
		Servers.Start();
		HttpResponseMessage response = http.GetAsync(System.Environment.GetEnvironmentVariable("TEENPATTI_WEBSERVICE_URL") + path).Result;
		Assert.Equal(status, response.StatusCode);
		// MiniJSON returns booleans as bool, so ToString gives "True" or "False", the strings the
		// asserts compare.
		return MiniJSON.Json.Deserialize(response.Content.ReadAsStringAsync().Result) as Dictionary<string, object>;
	}

	static JObject Data() { return JObject.Parse(File.ReadAllText(Servers.DataFile)); }

	static JToken User(string name) { return Data()["users"].Single(u => (string)u["user_name"] == name); }

	[Fact]
	public void ANewUserCannotLogInUntilActivatedAndATakenNameIsRefused()
	{
		Assert.Equal("True", Get("registration_store/?user_name=meera&password=m1&name=Meera&email=m@example.com&dob=1.2.1990&gender=female&role=User")["result"].ToString());
		Assert.NotEqual("true", Get("login/?user_name=meera&password=m1")["result"].ToString());
		Assert.NotEqual("true", Get("login/?user_name=neha&password=neha123")["result"].ToString());

		Assert.Equal("False", Get("registration_store/?user_name=asha&password=x&name=X&email=x@example.com&dob=1.1.1991&gender=female&role=User")["result"].ToString());
		Assert.Single(Data()["users"], u => (string)u["user_name"] == "asha");
	}

	[Fact]
	public void DealerMoneyIsAddedAndHandsWonCounted()
	{
		// The second dealer in the file is the one the uid=2 call below must change, raising its
		// money by amt because add is 1.
		long dealerMoney = (long)Data()["dealers"][1]["DealerMoney"];
		int handsWon = (int)User("asha")["hands_won"];
		Get("dealer_tm/?token=123456&uid=2&amt=50&add=1");
		Get("thw/?token=123456&uid=1");
		Assert.Equal(dealerMoney + 50, (long)Data()["dealers"][1]["DealerMoney"]);
		Assert.Equal(handsWon + 1, (int)User("asha")["hands_won"]);
	}

	[Fact]
	public void AWrongTokenIsRefusedAndChangesNothing()
	{
		Servers.Start();
		string before = File.ReadAllText(Servers.DataFile);
		// Each path has a wrong or missing token. All four must get 403 with the same message, and
		// the data file must stay byte-for-byte unchanged.
		foreach (string path in new[] { "tm/?token=1&uid=1&amt=5&add=0", "dealer_tm/?uid=1&amt=5&add=1", "thw/?token=1&uid=1", "req_mon/?token=1&uid=1&amt=5" })
			Assert.Equal("Invalid token.", Get(path, HttpStatusCode.Forbidden)["msg"]);
		Assert.Equal(before, File.ReadAllText(Servers.DataFile));
	}
}
