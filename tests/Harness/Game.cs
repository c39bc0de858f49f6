using System;
using System.IO;
using System.Threading;
using UnityEngine;

/// <summary>One game client in the test process: the example's scene on the engine, driven by the example's commands.</summary>
public sealed class Game
{
	readonly Host host = new Host();

	/// <summary>scene: the start option's scene (the main game scene unless named).</summary>
	public Game(string prefs = null, Func<GameObject[]> scene = null)
	{
		QuitCurrent();
		Environment.SetEnvironmentVariable("TEENPATTI_PREFS", prefs ?? TempFile("prefs"));
		Engine.LoadScene((scene ?? GameScene.Build)());
		Frame();
	}

	/// <summary>The game running in the test process quits, as a player closing it would: its user goes offline.</summary>
	public static void QuitCurrent()
	{
		Servers.Start();
		Engine.Quit();
		Thread.Sleep(100);
	}

	public static string TempFile(string name)
	{
		return Path.Combine(Path.GetTempPath(), "teenpatti-" + name + "-" + Guid.NewGuid().ToString("N") + ".json");
	}

	void Frame()
	{
		host.BeforeFrame();
		Engine.Frame();
		Thread.Sleep(10);
	}

	/// <summary>Runs each command as the example does, with the frames its waits take, then one frame.</summary>
	public Game Do(params string[] commands)
	{
		foreach (string command in commands)
		{
			host.Execute(command);
			while (host.Waiting) Frame();
			Frame();
		}
		return this;
	}

	public string Screen { get { return Host.Screen(); } }

	/// <summary>Runs frames until the screen shows the text; false after the time limit.</summary>
	public bool Shows(string text, float seconds = 10)
	{
		DateTime end = DateTime.Now.AddSeconds(seconds);
		while (DateTime.Now < end)
		{
			if (Screen.Contains(text)) return true;
			Frame();
		}
		return false;
	}
}
