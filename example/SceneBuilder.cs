// What a Unity scene file holds, built in code: objects, their components and the references between
// them. A generic filler gives every serialized reference of a game script an object, as a scene does;
// the scene's specific facts (sizes, names, shared references, what starts hidden) are set after it.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class SceneBuilder
{
	/// <summary>Array sizes of the scene, by field name; an array not named here gets one element.</summary>
	public static readonly Dictionary<string, int> Sizes = new Dictionary<string, int>();

	public static GameObject Object(string name, Transform parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		if (!active) go.SetActive(false);
		return go;
	}

	public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
	{
		T c = Object(name, parent, active).AddComponent<T>();
		Fill(c);
		return c;
	}

	public static Sprite Sprite(string name)
	{
		Sprite sprite = new Sprite();
		sprite.name = name;
		return sprite;
	}

	/// <summary>Names the animation clips a script plays, with their lengths in seconds.</summary>
	public static Animation Clips(Animation animation, params string[] clips)
	{
		foreach (string clip in clips)
		{
			AnimationClip c = new AnimationClip();
			c.length = 0.25f;
			animation.AddClip(c, clip);
		}
		return animation;
	}

	/// <summary>
	/// Gives every empty serialized reference of a game script (and a scroll area's layout container)
	/// an object of its own, a child named after the field: views start hidden, the rest shown. A
	/// reference to the exact type of a script above it points at that script; a script's animation
	/// is on its own object. A string is saved empty, never null.
	/// </summary>
	public static void Fill(Component c)
	{
		bool game = c.GetType().Assembly == typeof(BaseView).Assembly;
		if (!game && !(c is tk2dUIScrollableArea)) return;
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			if (f.IsInitOnly || f.IsLiteral) continue;
			object value = f.GetValue(c);
			Type t = f.FieldType;
			if (t == typeof(string) && value == null) f.SetValue(c, string.Empty);
			if (t.IsArray && (value == null || ((Array)value).Length == 0) && Fillable(t.GetElementType()))
			{
				int n = Sizes.TryGetValue(f.Name, out int size) ? size : 1;
				Array a = Array.CreateInstance(t.GetElementType(), n);
				for (int i = 0; i < n; i++) a.SetValue(Make(t.GetElementType(), f.Name + i, c), i);
				f.SetValue(c, a);
			}
			else if (value == null && Fillable(t))
			{
				f.SetValue(c, Above(c, t) ?? Make(t, f.Name, c));
			}
		}
	}

	static bool Fillable(Type t)
	{
		return t == typeof(Sprite) || t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
	}

	static object Above(Component c, Type t)
	{
		if (t == typeof(GameObject) || t == typeof(Transform) || t == typeof(BaseView) || !typeof(MonoBehaviour).IsAssignableFrom(t)) return null;
		for (Transform p = c.transform.parent; p != null; p = p.parent)
		{
			Component found = p.GetComponent(t);
			if (found != null && found.GetType() == t) return found;
		}
		return null;
	}

	static object Make(Type t, string name, Component owner)
	{
		if (t == typeof(Sprite)) return Sprite(name);
		if (t == typeof(Animation)) return owner.GetComponent<Animation>() ?? Clips(owner.gameObject.AddComponent<Animation>(), ClipsOf(owner));
		GameObject go = Object(name, owner.transform, !typeof(BaseView).IsAssignableFrom(t));
		if (t == typeof(GameObject)) return go;
		if (t == typeof(Transform)) return go.transform;
		Component c = go.AddComponent(t);
		Fill(c);
		return c;
	}

	static string[] ClipsOf(Component owner)
	{
		if (owner is ControlView) return new[] { Literals.CONTROL_PANEL };
		if (owner is DabboView) return new[] { Literals.DABBO };
		if (owner is Popup || owner is Message || owner is MessagePopup || owner is ErrorPopupView) return new[] { Literals.PROGRESS_POPUP };
		return new string[0];
	}

	/// <summary>A button: its tk2dUIItem sends the method to the target when clicked.</summary>
	public static tk2dUIItem Button(GameObject go, Component target = null, string method = "")
	{
		tk2dUIItem item = go.GetComponent<tk2dUIItem>() ?? go.AddComponent<tk2dUIItem>();
		item.sendMessageTarget = target == null ? null : target.gameObject;
		item.SendMessageOnClickMethodName = method;
		return item;
	}
}
