using System;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;

/// <summary>Base of the test classes that run a game in the test process: it quits after each test, so its user is offline for the next.</summary>
public class InProcess : IDisposable
{
	public void Dispose()
	{
		Game.QuitCurrent();
	}
}

/// <summary>One game client in the test process: the example's scene on the engine, driven by the example's commands.</summary>
public sealed class Game
{
	readonly Host host = new Host();

	/// <summary>scene: the start option's scene (the main game scene unless named).</summary>
	public Game(string prefs = null, Func<GameObject[]> scene = null)
	{
		QuitCurrent();
		ForgetListeners();
		Environment.SetEnvironmentVariable("TEENPATTI_PREFS", prefs ?? TempFile("prefs"));
		Engine.LoadScene((scene ?? GameScene.Build)());
		Frame();
	}

	/// <summary>
	/// A game in the test process starts as a new process would: the scripts' static events hold no
	/// listener of an earlier game.
	/// </summary>
	static void ForgetListeners()
	{
		foreach (Type type in typeof(BaseView).Assembly.GetTypes())
		{
			if (type.ContainsGenericParameters) continue;
			foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
		}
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
