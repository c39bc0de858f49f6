/*
 * Each Peer opens its own TCP connection to the relay server, sends a hello and keeps the id from
 * the welcome reply. The test then has three peers create, match and leave one two-seat room,
 * waiting on each reply by its message type.
 */
using System;
using System.IO;
using System.Net.Sockets;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>The Photon relay's room rules that PhotonPlayTests' two clients don't reach, with raw peers speaking its protocol.</summary>
public class PhotonTests
{
	sealed class Peer : IDisposable
	{
		readonly TcpClient client;
		readonly StreamReader reader;
		readonly StreamWriter writer;
		public readonly int id;

		public Peer()
		{
			Servers.Start();
			string server = Environment.GetEnvironmentVariable("TEENPATTI_PHOTON_SERVER");
			// The port is the text after the last colon of the address that Servers.Start stored.
			// The 5 s receive timeout makes a missing reply fail the test instead of hanging it.
			client = new TcpClient("127.0.0.1", int.Parse(server.Substring(server.LastIndexOf(':') + 1))) { ReceiveTimeout = 5000 };
			reader = new StreamReader(client.GetStream());
			writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
			Send("{t:'hello',name:'peer'}");
			id = (int)Next("welcome")["id"];
		}

		public void Send(string json) { writer.WriteLine(JObject.Parse(json).ToString(Formatting.None)); }

		public JObject Next(string type, Func<JObject, bool> match = null)
		{
			while (true)
			{
				// Lines of other types, or that fail match, are read and dropped, so broadcasts
				// arriving earlier don't block the wait for the expected reply.
				JObject m = JObject.Parse(reader.ReadLine());
				if ((string)m["t"] == type && (match == null || match(m))) return m;
			}
		}

		public void Dispose() { client.Close(); }
	}

	[Fact]
	public void ANameIsTakenOnceAFullRoomIsSkippedAndTheMasterPassesOn()
	{
		using (Peer first = new Peer())
		using (Peer second = new Peer())
		using (Peer third = new Peer())
		{
			first.Send("{t:'create',name:'R',visible:true,open:true,max:2}");
			Assert.Equal(first.id, (int)first.Next("joined")["master"]);
			// The third peer waits for a rooms list showing R with one of its two seats taken, so
			// the room surely exists before the second peer reuses the name.
			third.Next("rooms", m => m["rooms"].ToString(Formatting.None) == "[{\"name\":\"R\",\"count\":1,\"max\":2}]");
			second.Send("{t:'create',name:'R',visible:true,open:true,max:2}");
			second.Next("createFailed");
			second.Send("{t:'random'}");
			Assert.Equal(2, ((JArray)second.Next("joined")["players"]).Count);
			third.Send("{t:'random'}");
			third.Next("randomFailed");
			// Closing the master's connection must pass the master role to second, the only peer
			// left in the room.
			first.Dispose();
			Assert.Equal(second.id, (int)second.Next("leave")["master"]);
		}
	}
}
