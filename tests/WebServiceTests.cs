using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>The web service stand-in over real HTTP, read as the game's callers read it.</summary>
public class WebServiceTests
{
	static readonly HttpClient http = new HttpClient(new HttpClientHandler { UseProxy = false });
	static readonly string dataFile = Path.Combine(Path.GetTempPath(), "teenpatti-service-" + Guid.NewGuid() + ".json");
	static readonly string url = Url(FreePort());

	static WebServiceTests()
	{
		File.Copy(Path.Combine(AppContext.BaseDirectory, "data.json"), dataFile);
		WebServiceServer.Start(url, dataFile);
	}

	static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	static string Url(int port) { return "http://127.0.0.1:" + port + "/games/index.php/service/"; }

	static Dictionary<string, object> Get(string path, HttpStatusCode status = HttpStatusCode.OK)
	{
		HttpResponseMessage response = http.GetAsync(url + path).Result;
		Assert.Equal(status, response.StatusCode);
		return MiniJSON.Json.Deserialize(response.Content.ReadAsStringAsync().Result) as Dictionary<string, object>;
	}

	static JObject Data() { return JObject.Parse(File.ReadAllText(dataFile)); }

	static JToken User(string name) { return Data()["users"].Single(u => (string)u["user_name"] == name); }

	[Fact]
	public void LoginAnswersTheAccountAndItsRoomsOnlyForAnActiveUserWithTheRightPassword()
	{
		Dictionary<string, object> ok = Get("login/?user_name=asha&password=asha123");
		Assert.Equal("true", ok["result"].ToString());
		Dictionary<string, object> msg = (Dictionary<string, object>)ok["msg"];
		Assert.Equal(new[] { "Asha", "1", "50000" }, new[] { msg["Name"], msg["user_id"], msg["TotalMoney"] }.Select(o => o.ToString()));
		List<object> rooms = (List<object>)msg["room"];
		Assert.Equal(2, rooms.Count);
		Dictionary<string, object> room = (Dictionary<string, object>)rooms[0];
		string[] keys = { "dealer_id", "dealer_name", "DealerPercentage", "DealerMoney", "room_name", "room_id", "boot_amount" };
		Assert.Equal(new[] { "1", "Ravi", "10", "200000", "Silver", "1", "100" }, keys.Select(k => room[k].ToString()));

		Assert.NotEqual("true", Get("login/?user_name=asha&password=wrong")["result"].ToString());
		Assert.NotEqual("true", Get("login/?user_name=neha&password=neha123")["result"].ToString());
	}

	[Fact]
	public void RegistrationStoresAnInactiveUserAndRefusesATakenName()
	{
		Dictionary<string, object> made = Get("registration_store/?user_name=kiran&password=k1&name=Kiran&email=k@example.com&dob=1.2.1990&gender=male&role=User");
		Assert.Equal("True", made["result"].ToString());
		JToken kiran = User("kiran");
		Assert.False((bool)kiran["active"]);
		Assert.Equal(new[] { "k1", "Kiran", "k@example.com", "1.2.1990", "male", "User" }, new[] { "password", "Name", "email", "dob", "gender", "role" }.Select(k => (string)kiran[k]));
		Assert.NotEqual("true", Get("login/?user_name=kiran&password=k1")["result"].ToString());

		Assert.Equal("False", Get("registration_store/?user_name=asha&password=x&name=X&email=x@example.com&dob=1.1.1991&gender=female&role=User")["result"].ToString());
		Assert.Single(Data()["users"], u => (string)u["user_name"] == "asha");
	}

	[Fact]
	public void ChipsDealerMoneyAndHandsWonAreWrittenToTheDataFile()
	{
		long dealerMoney = (long)Data()["dealers"][1]["DealerMoney"];
		int handsWon = (int)User("asha")["hands_won"];
		Get("tm/?token=123456&uid=2&amt=1234&add=0");
		Get("dealer_tm/?token=123456&uid=2&amt=50&add=1");
		Get("thw/?token=123456&uid=1");
		Assert.Equal(1234, (long)User("vikram")["TotalMoney"]);
		Assert.Equal(dealerMoney + 50, (long)Data()["dealers"][1]["DealerMoney"]);
		Assert.Equal(handsWon + 1, (int)User("asha")["hands_won"]);
	}

	[Fact]
	public void AChipRequestIsDoneAndRecordedOnlyWhenTheDealerFundCoversIt()
	{
		int requests = Data()["requests"].Count();
		Assert.Equal("Done.", Get("req_mon/?token=123456&uid=1&amt=500")["msg"]);
		JToken recorded = Data()["requests"].Last();
		Assert.Equal(new long[] { 1, 1, 500 }, new[] { "user_id", "dealer_id", "amount" }.Select(k => (long)recorded[k]));

		Assert.NotEqual("Done.", Get("req_mon/?token=123456&uid=1&amt=999999")["msg"]);
		Assert.Equal(requests + 1, Data()["requests"].Count());
	}

	[Fact]
	public void AWrongTokenIsRefusedAndChangesNothing()
	{
		string before = File.ReadAllText(dataFile);
		foreach (string path in new[] { "tm/?token=1&uid=1&amt=5&add=0", "dealer_tm/?uid=1&amt=5&add=1", "thw/?token=1&uid=1", "req_mon/?token=1&uid=1&amt=5" })
			Assert.Equal("Invalid token.", Get(path, HttpStatusCode.Forbidden)["msg"]);
		Assert.Equal(before, File.ReadAllText(dataFile));
	}

	[Fact]
	public void TheGamesWebServiceLogsInOverHttpAndReportsAnErrorWhenTheServiceIsDown()
	{
		Environment.SetEnvironmentVariable("TEENPATTI_PREFS", Path.Combine(Path.GetTempPath(), "teenpatti-scene-" + Guid.NewGuid() + ".json"));
		WebService service = new GameObject("WebService").AddComponent<WebService>();
		Engine.LoadScene(service.gameObject);
		Engine.Frame();
		List<(WebService.CallbackStatus, string)> answers = new List<(WebService.CallbackStatus, string)>();
		string setting = Environment.GetEnvironmentVariable("TEENPATTI_WEBSERVICE_URL");
		foreach (string address in new[] { url, Url(FreePort()) })
		{
			Environment.SetEnvironmentVariable("TEENPATTI_WEBSERVICE_URL", address);
			service.LogIn("vikram", "vikram123", (status, text) => answers.Add((status, text)));
			Stopwatch clock = Stopwatch.StartNew();
			int expected = answers.Count + 1;
			while (answers.Count < expected && clock.Elapsed.TotalSeconds < 10) { Engine.Frame(); System.Threading.Thread.Sleep(5); }
		}
		Environment.SetEnvironmentVariable("TEENPATTI_WEBSERVICE_URL", setting);
		Assert.Equal(2, answers.Count);
		Assert.Equal(WebService.CallbackStatus.Success, answers[0].Item1);
		Dictionary<string, object> json = (Dictionary<string, object>)MiniJSON.Json.Deserialize(answers[0].Item2);
		Assert.Equal("Vikram", ((Dictionary<string, object>)json["msg"])["Name"]);
		Assert.Equal(WebService.CallbackStatus.Error, answers[1].Item1);
	}
}
