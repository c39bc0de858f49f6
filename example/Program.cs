// The start: builds the game's scene, runs the engine stand-in's player loop in real time (about 30
// frames a second) and reads commands from standard input, one a line (see README).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string option = args.Length > 0 ? args[0] : string.Empty;
		if (option == "photon")
		{
			Engine.LevelLoader = PhotonScene.Load;
			Engine.LoadScene(PhotonScene.Lobby());
		}
		else if (option == "old") Engine.LoadScene(PhotonScene.Old());
		else if (option == "appwarp1") Engine.LoadScene(AppWarpTestScene.Build());
		else Engine.LoadScene(GameScene.Build());
		Host host = new Host();
		BlockingCollection<string> lines = new BlockingCollection<string>();
		new Thread(() =>
		{
			string line;
			while ((line = Console.In.ReadLine()) != null) lines.Add(line);
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();

		Stopwatch clock = Stopwatch.StartNew();
		while (!Engine.HasQuit)
		{
			long start = clock.ElapsedMilliseconds;
			host.BeforeFrame();
			Engine.Frame();
			while (!host.Waiting && lines.TryTake(out string line))
				if (!host.Execute(line)) break;
			if (lines.IsCompleted && !host.Waiting && !Engine.HasQuit) host.Execute("quit");
			int rest = 33 - (int)(clock.ElapsedMilliseconds - start);
			if (rest > 0) Thread.Sleep(rest);
		}
		return 0;
	}
}
