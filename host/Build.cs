// The host's scene building: plain helpers to make objects and the fields the scripts use.
using System;
using UnityEngine;

public static partial class Host
{
	/// <summary>A new object under parent (or at the root) with these components.</summary>
	public static GameObject Obj(string name, GameObject parent, params Type[] comps)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		foreach (Type t in comps) go.AddComponent(t);
		return go;
	}
	public static T Add<T>(string name, GameObject parent) where T : Component
	{
		return Obj(name, parent, typeof(T)).GetComponent<T>();
	}
	/// <summary>A button that sends strHandler to target: tapped, or held (OnPress) and let go (strOff).</summary>
	static UIButton Button(string strName, GameObject parent, Component target, string strHandler, string strOff = null)
	{
		GameObject go = Obj(strName, parent, typeof(UIButton));
		UIButtonMessage msg = go.AddComponent<UIButtonMessage>();
		msg.target = target.gameObject;
		msg.functionName = strHandler;
		if (strOff == null) return go.GetComponent<UIButton>();
		msg.trigger = UIButtonMessage.Trigger.OnPress;
		msg = go.AddComponent<UIButtonMessage>();
		msg.target = target.gameObject;
		msg.functionName = strOff;
		msg.trigger = UIButtonMessage.Trigger.OnRelease;
		return go.GetComponent<UIButton>();
	}

	public static AudioClip Clip(string name) { return new AudioClip { name = name }; }
	public static Defines.SoundObj Sound(string name) { return new Defines.SoundObj { clip = Clip(name) }; }

	/// <summary>Scene 0: the logo intro.</summary>
	static void BuildOpening()
	{
		GameObject root = Obj("UI Root", null);
		GameObject go = Obj("OpeningScene", null);
		OpeningScene scene = go.AddComponent<OpeningScene>();
		scene.fadeInDuration = 1f;
		scene.showDuration = 2f;
		scene.fadeOutDuration = 1f;
		scene.tex = Add<UITexture>("tex", root);
		scene.gradeTex = Add<UITexture>("gradeTex", root);
		scene.ShowColor = Color.white;
		scene.hideColor = new Color(1, 1, 1, 0);
		scene.tex.color = scene.hideColor;
		scene.ciSound = Sound("logo");
	}
}
