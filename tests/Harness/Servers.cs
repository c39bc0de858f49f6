/*
 * Starts the three local servers once per process on free ports and gives them a temp copy of the
 * seed data to share. Their addresses and the data path go into environment variables, which the
 * game and the tests read. The variables are set before the servers start.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

/// <summary>The stand-in servers, started once in the test process on free ports, and the settings pointing at them.</summary>
public static class Servers
{
	static bool started;
	public static string DataFile;

	public static int FreePort()
	{
		// Port 0 lets the OS pick a free port. The listener stops at once so the server can bind
		// that port later.
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	public static void Start()
	{
		// The flag makes repeat calls from every test a no-op, so each process gets one set of
		// ports and one data file.
		if (started) return;
		started = true;
		int appWarp = FreePort(), photon = FreePort(), web = FreePort();
		DataFile = Game.TempFile("data");
		// Copying keeps the shipped data.json unchanged while the web service and the tests read
		// and write the copy.
		File.Copy(Path.Combine(AppContext.BaseDirectory, "data.json"), DataFile);
		string url = "http://127.0.0.1:" + web + "/games/index.php/service/";
		Environment.SetEnvironmentVariable("TEENPATTI_APPWARP_HOST", "127.0.0.1:" + appWarp);
		Environment.SetEnvironmentVariable("TEENPATTI_PHOTON_SERVER", "127.0.0.1:" + photon);
		Environment.SetEnvironmentVariable("TEENPATTI_WEBSERVICE_URL", url);
		Environment.SetEnvironmentVariable("TEENPATTI_SERVICE_DATA", DataFile);
		AppWarpServer.Start(appWarp);
		PhotonRelay.Start(photon);
		WebServiceServer.Start(url, DataFile);
	}
}
