// The AppWarp test client's scene: one object holding appwarp1 and Listener1, its server from the
// setting the game reads (a Unity scene's facts, written out).
using System;
using AssemblyCSharp;
using UnityEngine;

public static class AppWarpTestScene
{
	public static GameObject Build()
	{
		GameObject go = new GameObject("appwarp1");
		appwarp1 warp = go.AddComponent<appwarp1>();
		warp.ipAddress = Environment.GetEnvironmentVariable("TEENPATTI_APPWARP_HOST") ?? warp.ipAddress;
		go.AddComponent<Listener1>();
		return go;
	}
}
