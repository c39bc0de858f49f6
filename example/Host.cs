// The host's part of Unity for the example: loads a scene, runs frames, and carries out typed
// commands — the clicks, typing, keys and waits of a player — and prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public class Host
{
	float waitUntil;
	string waitText;
	float textDeadline;

	/// <summary>True while a wait command holds the next commands back.</summary>
	public bool Waiting
	{
		get
		{
			if (waitText != null)
			{
				if (Screen().Contains(waitText)) { Console.WriteLine("found: " + waitText); waitText = null; }
				else if (Time.time > textDeadline) { Console.WriteLine("timeout: " + waitText); waitText = null; }
				return waitText != null;
			}
			return Time.time < waitUntil;
		}
	}

	/// <summary>Carries out one command line; returns false for quit.</summary>
	public bool Execute(string line)
	{
		line = line.Trim();
		MatchCollection tokens = Regex.Matches(line, "\"[^\"]*\"|\\S+");
		string[] words = new string[tokens.Count];
		for (int i = 0; i < words.Length; i++) words[i] = tokens[i].Value.Trim('"');
		Func<int, string> Rest = from => from < tokens.Count ? line.Substring(tokens[from].Index).Trim('"') : string.Empty;
		if (words.Length == 0 || words[0].StartsWith("#")) return true;
		Console.WriteLine("> " + line);
		try
		{
			switch (words[0])
			{
				case "click": Click(Find(words[1]), words.Length > 2 ? words[2] : null); break;
				case "call": Call(Find(words[1]), words[2], words[3..]); break;
				case "type": Type(Find(words[1]), Rest(2)); break;
				case "slide": Slide(Find(words[1]), float.Parse(words[2], CultureInfo.InvariantCulture)); break;
				case "toggle": Toggle(Find(words[1]), words.Length > 2 ? words[2] == "on" : (bool?)null); break;
				case "open": Find(words[1]).SetActive(true); break;
				case "key": Input.PressKey(Key(words[1])); break;
				case "hold": Hold(Key(words[1]), float.Parse(words[2], CultureInfo.InvariantCulture)); break;
				case "wait": waitUntil = Time.time + float.Parse(words[1], CultureInfo.InvariantCulture); break;
				case "waitfor": textDeadline = Time.time + float.Parse(words[1], CultureInfo.InvariantCulture); waitText = Rest(2); break;
				case "network": Application.internetReachability = words[1] == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; break;
				case "pause": Engine.SendApplicationPause(words[1] == "on"); break;
				case "show": Console.Write(Screen()); break;
				case "quit": Engine.Quit(); return false;
				default: Console.WriteLine("unknown command: " + words[0]); break;
			}
		}
		catch (Exception e) when (!(e is TargetInvocationException))
		{
			Console.WriteLine("command failed: " + e.Message);
		}
		return true;
	}

	/// <summary>A key by its KeyCode name; a digit is the key a player presses for it (Alpha0..Alpha9).</summary>
	static KeyCode Key(string name)
	{
		if (name.Length == 1 && char.IsDigit(name[0])) name = "Alpha" + name;
		return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
	}

	float holdUntil;
	KeyCode held;

	void Hold(KeyCode key, float seconds)
	{
		if (holdUntil > 0) Input.HoldKey(held, false);
		held = key;
		holdUntil = Time.time + seconds;
		waitUntil = holdUntil;
		Input.HoldKey(key, true);
	}

	/// <summary>Runs once per frame before the frame: lets go of a held key when its time is up.</summary>
	public void BeforeFrame()
	{
		if (holdUntil > 0 && Time.time >= holdUntil) { Input.HoldKey(held, false); holdUntil = 0; }
	}

	/// <summary>
	/// An object by path: names separated by '/', each found anywhere below the one before it (the
	/// first anywhere in the scene), the shallowest on screen first, else the shallowest at all, e.g.
	/// "signInRegistrationView/textInput"; "name#n" is the n-th on-screen object of that name.
	/// </summary>
	public static GameObject Find(string path)
	{
		GameObject found = null;
		foreach (string part in path.Split('/'))
		{
			Match numbered = Regex.Match(part, "^(.*)#(\\d+)$");
			string name = numbered.Success ? numbered.Groups[1].Value : part;
			List<Transform> level = new List<Transform>();
			if (found == null) foreach (GameObject root in Engine.Roots()) level.Add(root.transform);
			else foreach (Transform child in found.transform) level.Add(child);
			List<GameObject> matches = Search(level, name);
			List<GameObject> shown = matches.FindAll(go => go.activeInHierarchy);
			int n = numbered.Success ? int.Parse(numbered.Groups[2].Value) : 1;
			found = n <= shown.Count ? shown[n - 1] : numbered.Success || matches.Count == 0 ? null : matches[0];
			if (found == null) throw new ArgumentException("no object " + path);
		}
		return found;
	}

	/// <summary>The objects of that name from these down, level by level (the shallowest first).</summary>
	static List<GameObject> Search(List<Transform> level, string name)
	{
		List<GameObject> matches = new List<GameObject>();
		while (level.Count > 0)
		{
			List<Transform> next = new List<Transform>();
			foreach (Transform t in level)
			{
				if (t.name == name) matches.Add(t.gameObject);
				foreach (Transform child in t) next.Add(child);
			}
			level = next;
		}
		return matches;
	}

	/// <summary>
	/// With a method: the scene's button on that object sends it, as tk2d's message target does.
	/// Without: the object's own button is clicked (tk2d's item, or NGUI's listener).
	/// </summary>
	static void Click(GameObject go, string method)
	{
		if (!go.activeInHierarchy || SlidOut(go)) throw new InvalidOperationException(go.name + " is not on screen");
		if (method != null) { go.SendMessage(method); return; }
		tk2dUIItem item = go.GetComponent<tk2dUIItem>();
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (item != null) item.SimulateClick();
		else if (listener != null && listener.onClick != null) listener.onClick(go);
		else throw new InvalidOperationException(go.name + " is not a button");
	}

	/// <summary>Calls a method with arguments, as a script of the scene does.</summary>
	static void Call(GameObject go, string method, string[] args)
	{
		foreach (MonoBehaviour c in go.GetComponents<MonoBehaviour>())
		{
			foreach (MethodInfo m in c.GetType().GetMethods())
			{
				ParameterInfo[] ps = m.GetParameters();
				if (m.Name != method || ps.Length != args.Length) continue;
				object[] values = new object[ps.Length];
				for (int i = 0; i < ps.Length; i++)
				{
					Type t = ps[i].ParameterType;
					values[i] = t.IsEnum ? Enum.Parse(t, args[i], true) : Convert.ChangeType(args[i], t, CultureInfo.InvariantCulture);
				}
				m.Invoke(c, values);
				return;
			}
		}
		throw new ArgumentException("no method " + method + " with " + args.Length + " arguments on " + go.name);
	}

	static void Type(GameObject go, string text)
	{
		tk2dUITextInput input = go.GetComponent<tk2dUITextInput>();
		tk2dTextMesh mesh = go.GetComponent<tk2dTextMesh>();
		if (input != null) input.Text = text;
		else if (mesh != null) mesh.text = text;
		else throw new InvalidOperationException(go.name + " takes no text");
	}

	static void Slide(GameObject go, float value)
	{
		tk2dUIProgressBar bar = go.GetComponent<tk2dUIProgressBar>();
		tk2dUIScrollbar scroll = go.GetComponent<tk2dUIScrollbar>();
		if (bar != null) bar.Value = value;
		else if (scroll != null) scroll.Value = value;
		else throw new InvalidOperationException(go.name + " is not a slider");
	}

	static void Toggle(GameObject go, bool? on)
	{
		tk2dUIToggleButton toggle = go.GetComponent<tk2dUIToggleButton>();
		tk2dUIToggleButtonGroup group = go.GetComponent<tk2dUIToggleButtonGroup>();
		if (toggle != null) toggle.IsOn = on ?? !toggle.IsOn;
		else if (group != null) group.SelectedIndex = on == false ? 0 : 1;
		else throw new InvalidOperationException(go.name + " is not a toggle");
	}

	/// <summary>The screen: the active views, the texts of their labels and inputs, the sprites shown, the GUI.</summary>
	public static string Screen()
	{
		StringBuilder s = new StringBuilder("--- screen ---\n");
		foreach (GameObject root in Engine.Roots()) Print(root, 0, s);
		foreach (string gui in Engine.GuiText) s.Append("gui: ").Append(gui).Append('\n');
		return s.Append("--- end ---\n").ToString();
	}

	/// <summary>A view whose show animation last played backwards to its start is off screen, though active.</summary>
	static bool SlidOut(GameObject go)
	{
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			Animation a = t.GetComponent<Animation>();
			if (a == null) continue;
			foreach (string clip in new[] { Literals.CONTROL_PANEL, Literals.PROGRESS_POPUP, Literals.DABBO })
				if (a[clip] != null && a[clip].speed < 0 && a[clip].time <= 0) return true;
		}
		return false;
	}

	static bool HasView(Transform t)
	{
		foreach (Transform child in t)
			if (child.GetComponent<BaseView>() != null || HasView(child)) return true;
		return false;
	}

	static void Print(GameObject go, int depth, StringBuilder s)
	{
		if (!go.activeInHierarchy) return;
		string indent = new string(' ', 2 * depth);
		if (go.GetComponent<BaseView>() != null)
		{
			s.Append(indent).Append('[').Append(go.name).Append(SlidOut(go) ? "] (slid out)\n" : "]\n");
			depth++;
			indent += "  ";
		}
		else if (depth == 0 && !HasView(go.transform))
		{
			StringBuilder inside = new StringBuilder();
			foreach (Transform child in go.transform) Print(child.gameObject, 1, inside);
			if (inside.Length > 0) s.Append(go.name).Append(":\n").Append(inside);
			return;
		}
		string text = go.GetComponent<tk2dTextMesh>()?.text ?? go.GetComponent<tk2dUITextInput>()?.Text ?? go.GetComponent<UILabel>()?.text;
		if (!string.IsNullOrEmpty(text)) s.Append(indent).Append(go.name).Append(": ").Append(text).Append('\n');
		SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
		if (sprite != null && sprite.sprite != null) s.Append(indent).Append(go.name).Append(" (").Append(sprite.sprite.name).Append(")\n");
		tk2dUIToggleButton toggle = go.GetComponent<tk2dUIToggleButton>();
		if (toggle != null) s.Append(indent).Append(go.name).Append(toggle.IsOn ? " [on]\n" : " [off]\n");
		Transform deactive = go.transform.Find("Deactive");
		if (go.GetComponent<tk2dUIItem>() != null && go.GetComponent<BaseView>() == null)
			s.Append(indent).Append(go.name).Append(deactive != null && deactive.gameObject.activeSelf ? " (button, greyed)\n" : " (button)\n");
		foreach (Transform child in go.transform) Print(child.gameObject, depth, s);
	}
}
