using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

/// <summary>A game client in a process of its own: the example started as the README says, fed commands on standard input.</summary>
public sealed class Client : IDisposable
{
	readonly Process process;
	readonly List<string> lines = new List<string>();
	int mark;

	/// <summary>settings: more environment variables for this client, "NAME=value".</summary>
	public Client(string args = "", params string[] settings)
	{
		Servers.Start();
		ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Example.dll") + "\" " + args);
		start.RedirectStandardInput = true;
		start.RedirectStandardOutput = true;
		start.UseShellExecute = false;
		start.Environment["TEENPATTI_PREFS"] = Game.TempFile("prefs");
		foreach (string setting in settings) start.Environment[setting.Split('=')[0]] = setting.Substring(setting.IndexOf('=') + 1);
		process = Process.Start(start);
		process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
		process.BeginOutputReadLine();
	}

	public Client Do(params string[] commands)
	{
		foreach (string c in commands) process.StandardInput.WriteLine(c);
		process.StandardInput.Flush();
		return this;
	}

	/// <summary>Waits for a line holding the text, printed after the last one found; false after the time limit.</summary>
	public bool Prints(string text, float seconds = 20)
	{
		DateTime end = DateTime.Now.AddSeconds(seconds);
		while (DateTime.Now < end)
		{
			lock (lines)
			{
				for (int i = mark; i < lines.Count; i++)
					if (lines[i].Contains(text)) { mark = i + 1; return true; }
			}
			Thread.Sleep(50);
		}
		return false;
	}

	/// <summary>The screen the next show prints.</summary>
	public string Screen(float seconds = 20)
	{
		Do("show");
		if (!Prints("--- screen ---", seconds)) return string.Empty;
		int from = mark;
		Prints("--- end ---", seconds);
		lock (lines) return string.Join("\n", lines.GetRange(from, mark - from));
	}

	public string Output
	{
		get { lock (lines) return string.Join("\n", lines); }
	}

	public void Dispose()
	{
		try { Do("quit"); if (!process.WaitForExit(5000)) process.Kill(); } catch (Exception) { }
		process.Dispose();
	}
}
