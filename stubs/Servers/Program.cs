// The stand-in servers of the game, in one program, on 127.0.0.1: AppWarp's server, Photon's relay
// and the game's web service. Each takes its port from the setting the game reads its address from.
using System;
using System.IO;
using System.Threading;

public static class Program
{
    public static void Main()
    {
        int appWarpPort = Settings.Port("TEENPATTI_APPWARP_HOST", "127.0.0.1:12346");
        int photonPort = Settings.Port("TEENPATTI_PHOTON_SERVER", "127.0.0.1:5055");
        string serviceUrl = Environment.GetEnvironmentVariable("TEENPATTI_WEBSERVICE_URL") ?? "http://127.0.0.1:8090/games/index.php/service/";
        string dataFile = Environment.GetEnvironmentVariable("TEENPATTI_SERVICE_DATA") ?? Path.Combine(AppContext.BaseDirectory, "data.json");

        AppWarpServer.Start(appWarpPort);
        PhotonRelay.Start(photonPort);
        WebServiceServer.Start(serviceUrl, dataFile);
        Console.WriteLine("Servers ready: AppWarp on " + appWarpPort + ", Photon on " + photonPort + ", web service at " + serviceUrl);
        Thread.Sleep(Timeout.Infinite);
    }
}

public static class Settings
{
    /// <summary>The port of a "host:port" setting.</summary>
    public static int Port(string setting, string fallback)
    {
        string value = Environment.GetEnvironmentVariable(setting) ?? fallback;
        int colon = value.LastIndexOf(':');
        return int.Parse(value.Substring(colon + 1));
    }
}
