// The host's commands: frames, touches, taps, keys, and the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static partial class Host
{
	/// <summary>Starts the game at scene n (0 is the logo).</summary>
	public static void Start(int nScene)
	{
		// bQuit is cleared first, so a quit left over from an earlier run does not make the first
		// Do call return false; Build is assigned before the first load, so it is in place for
		// scene n.
		Engine.bQuit = false;
		Engine.SceneBuilder = Build;
		Engine.LoadLevelNow(nScene);
	}

	static void Build(int n)
	{
		switch (n)
		{
			case 0: BuildOpening(); break;
			case 1: BuildMenu(); break;
			case 2: BuildStage(); break;
		}
	}
	static partial void BuildMenu();
	static partial void BuildStage();

	/// <summary>
	/// Invariant culture makes "0.5" parse the same on every machine; text that is not a number
	/// throws FormatException.
	/// </summary>
	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>Runs one command line; false once the game has quit.</summary>
	public static bool Do(string line)
	{
		// Splitting on spaces with empty entries dropped turns "  drag 1 2  3 4" into five words;
		// a blank line gives none and returns true without running a frame.
		string[] a = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) return true;
		// Looked up once for any command with a second word, whatever the command; with a single
		// word it stays null.
		GameObject go = a.Length > 1 ? GameObject.Find(a[1]) : null;
		switch (a[0])
		{
			// With no second word, a[1] is out of range and this throws.
			case "wait": Engine.Run(F(a[1])); break;
			case "screen": foreach (string s in Screen()) Console.WriteLine(s); break;
			case "quit": return false;
			case "click": case "press": case "release":
				// A name that matches no active object prints a message and runs no frame.
				if (go == null) { Console.WriteLine("no " + a[1] + " on the screen"); break; }
				// click sends OnClick with no argument; press and release send OnPress with true
				// and false.
				if (a[0] == "click") go.SendMessage("OnClick");
				else go.SendMessage("OnPress", a[0] == "press");
				Engine.Frame();
				break;
			case "slide":
				if (go == null || go.GetComponent<UISlider>() == null) { Console.WriteLine("no slider " + a[1]); break; }
				go.GetComponent<UISlider>().value = F(a[2]);
				Engine.Frame();
				break;
			case "toggle":
				if (go == null || go.GetComponent<UIToggle>() == null) { Console.WriteLine("no toggle " + a[1]); break; }
				UIToggle t = go.GetComponent<UIToggle>();
				// A toggle in a group (group not 0) is always switched on, as a radio button is,
				// while a lone toggle flips: group 1 and on stays on, group 0 and on becomes off.
				t.value = t.group != 0 || !t.value;
				Engine.Frame();
				break;
			// touch is a drag of zero steps: Began and Ended at the same point, with no Moved
			// frame.
			case "touch": Drag(F(a[1]), F(a[2]), F(a[1]), F(a[2]), 0); break;
			case "drag": Drag(F(a[1]), F(a[2]), F(a[3]), F(a[4]), 10); break;
			case "key":
				// The word must be a KeyCode member name such as Escape, or Enum.Parse throws; the
				// key is down for one frame and up for the next.
				KeyCode k = (KeyCode)Enum.Parse(typeof(KeyCode), a[1]);
				Input.KeyDown(k); Engine.Frame();
				Input.KeyUp(k); Engine.Frame();
				break;
			default: Console.WriteLine("unknown command " + a[0]); break;
		}
		// The game can quit by itself during the frames above, so the flag is read after every
		// command, not only on "quit".
		return !Engine.bQuit;
	}

	/// <summary>A finger down at the first point, moved over nSteps frames to the second, then lifted.</summary>
	static void Drag(float x0, float y0, float x1, float y1, int nSteps)
	{
		TouchAt(x0, y0, TouchPhase.Began);
		// Moved points step evenly and the last lands on the end point: 10 steps from (0,0) to
		// (100,0) give x = 10, 20, ..., 100. With 0 steps the body never runs, so nothing is
		// divided by zero.
		for (int i = 1; i <= nSteps; i++)
			TouchAt(x0 + (x1 - x0) * i / nSteps, y0 + (y1 - y0) * i / nSteps, TouchPhase.Moved);
		TouchAt(x1, y1, TouchPhase.Ended);
		// One more frame with no touch, so a drag takes nSteps + 3 frames, and a touch takes 3.
		Engine.Frame();
	}
	static void TouchAt(float x, float y, TouchPhase phase)
	{
		// Exactly one touch, finger 0, is present for exactly one frame; clearing it afterwards
		// keeps it out of frames run by later commands.
		Input.listTouch.Clear();
		Input.listTouch.Add(new Touch { fingerId = 0, position = new Vector2(x, y), phase = phase });
		Engine.Frame();
		Input.listTouch.Clear();
	}

	/// <summary>
	/// At most two decimals, with trailing zeros dropped: 1 gives "1", 0.5 gives "0.5" and 0.333
	/// gives "0.33".
	/// </summary>
	static string Num(float f) { return f.ToString("0.##", CultureInfo.InvariantCulture); }
	static string ColorName(Color c)
	{
		// White gives nothing, so a plain label shows only its text. Any color that is not named
		// prints its four channels, for example " color 0.5 0.5 0.5 1". Each result starts with a
		// space so it can be appended as it is.
		if (c == Color.white) return "";
		if (c == Color.red) return " red";
		if (c == Color.black) return " black";
		if (c == Color.yellow) return " yellow";
		return " color " + Num(c.r) + " " + Num(c.g) + " " + Num(c.b) + " " + Num(c.a);
	}

	/// <summary>What the screen shows, one line a thing.</summary>
	public static List<string> Screen()
	{
		List<string> list = new List<string> { "scene " + Engine.nLevel };
		foreach (GameObject go in Engine.Objects)
		{
			// Panels are listed by name suffix before the active check, so a hidden panel still
			// appears as hidden; every later line is only for objects active in the hierarchy.
			if (go.name.EndsWith("Panel") || go.name.EndsWith("Popup") || go.name.EndsWith("PopPanel"))
				list.Add("panel " + go.name + ": " + (go.activeInHierarchy ? "shown" : "hidden"));
			if (!go.activeInHierarchy) continue;
			UILabel label = go.GetComponent<UILabel>();
			// The color is rebuilt with alpha 1 so that only the hue is named, and alpha is
			// printed apart when it is below 1: a white label "0" at alpha 0.5 reads "label
			// textGold: 0 alpha 0.5".
			if (label != null) list.Add("label " + go.name + ": " + label.text + ColorName(new Color(label.color.r, label.color.g, label.color.b)) + (label.alpha < 1 ? " alpha " + Num(label.alpha) : ""));
			UISprite sprite = go.GetComponent<UISprite>();
			if (sprite != null) list.Add("sprite " + go.name + ": " + (string.IsNullOrEmpty(sprite.spriteName) ? "" : sprite.spriteName + " ") + "alpha " + Num(sprite.alpha));
			UITexture tex = go.GetComponent<UITexture>();
			if (tex != null) list.Add("texture " + go.name + ": alpha " + Num(tex.alpha));
			UISlider slider = go.GetComponent<UISlider>();
			if (slider != null) list.Add("slider " + go.name + ": " + Num(slider.value));
			UIToggle toggle = go.GetComponent<UIToggle>();
			if (toggle != null) list.Add("toggle " + go.name + ": " + (toggle.value ? "on" : "off"));
			UIButton button = go.GetComponent<UIButton>();
			if (button != null) list.Add("button " + go.name + ": " + (button.isEnabled ? "enabled" : "disabled"));
			// Lists which of Sit and SitIdle the BoneAnimation on the same object reports as
			// playing, separated by spaces, and nothing when neither plays.
			if (go.GetComponent<MainChar>() != null) list.Add("hero " + go.name + ": " + string.Join(" ", Array.FindAll(new[] { "Sit", "SitIdle" }, go.GetComponent<SmoothMoves.BoneAnimation>().IsPlaying)));
		}
		if (Engine.nLevel == 2) ScreenStage(list);
		return list;
	}
	static partial void ScreenStage(List<string> list);
}
