// The example host: does the engine's part for a console run. Sets up the screen and PlayerPrefs,
// loads "menu", then runs frames from standard input, one step a line (see the README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Host {
	public static int Main (string[] args) {
		// The invariant culture makes number parsing and printing independent of the machine's
		// locale, so "0.5" in an input line always reads as one half.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		string prefs = "prefs.txt";
		for(int i = 0; i < args.Length; i++){
			// Touch mode makes the scripts read Input touches instead of the mouse.
			if(args[i] == "--touch") Input.multiTouchEnabled = true;
			else if(args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
			else { Console.Error.WriteLine("usage: Example [--touch] [--prefs FILE] < input"); return 2; }
		}
		Screen.width = 1280;
		Screen.height = 720;
		Screen.dpi = 160;
		PlayerPrefs.UseFile(prefs);
		Scenes.Register();
		Application.LoadLevel("menu");
		string line;
		// The loop ends either when standard input runs out or when a script has quit the engine,
		// which clears Engine.running.
		while(Engine.running && (line = Console.ReadLine()) != null){
			RunLine(line, Console.Out);
		}
		// When input ends first, quitting still runs each script's OnApplicationQuit and saves
		// PlayerPrefs.
		if(Engine.running) Application.Quit();
		return 0;
	}

	// One input line: "show", or "N TOKEN..." = N frames with the tokens held; the rest released.
	public static void RunLine (string line, TextWriter output) {
		// A null separator array splits on any whitespace, and empty entries are dropped, so extra
		// spaces and tabs are harmless.
		string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if(parts.Length == 0) return;
		if(parts[0] == "show"){
			Show(output);
			return;
		}
		int frames;
		if(!int.TryParse(parts[0], out frames) || frames < 1){
			output.WriteLine("bad line: " + line);
			return;
		}
		// The held state is rebuilt from nothing on every line, so a key or touch lasts only for
		// the frames of the line that names it.
		InputDevice.keys = new HashSet<KeyCode>();
		InputDevice.mouseButton = false;
		InputDevice.scroll = 0;
		InputDevice.touches = new Dictionary<int, Vector2>();
		Dictionary<int, float> axes = new Dictionary<int, float>();
		HashSet<int> buttons = new HashSet<int>();
		bool pad = false;
		int padVersion = 0;
		try {
			for(int i = 1; i < parts.Length; i++){
				string[] t = parts[i].Split(':');
				if(t[0] == "mouse" || t[0] == "click"){
					InputDevice.mousePosition = Point(t[1]);
					// The OR keeps the button down once any click token appears, even if a later
					// mouse token moves the pointer.
					InputDevice.mouseButton |= t[0] == "click";
				} else if(t[0] == "scroll"){
					InputDevice.scroll = Num(t[1]);
				} else if(t[0] == "touch"){
					InputDevice.touches[int.Parse(t[1])] = Point(t[2]);
				} else if(t[0] == "pad"){
					pad = true;
					// A bare "pad" only marks the pad as connected, with no axes or buttons.
					if(t.Length < 2) continue;
					string[] kv = t[1].Split('=');
					// "pad:2=0.5" sets axis 2 to 0.5; a bare "pad:1" selects version 1 rather than
					// pressing button 1; any other "pad:N" holds button N.
					if(kv.Length == 2) axes[int.Parse(kv[0])] = Num(kv[1]);
					else if(kv[0] == "1") padVersion = 1;
					else buttons.Add(int.Parse(kv[0]));
				} else {
					// Any other token must be a KeyCode name such as Space; an unknown name throws
					// and is reported below.
					InputDevice.keys.Add((KeyCode)Enum.Parse(typeof(KeyCode), t[0]));
				}
			}
		} catch(Exception e) {
			output.WriteLine("bad token in: " + line + " (" + e.Message + ")");
			return;
		}
		MogaInput.connected = pad;
		MogaInput.supportedVersion = padVersion;
		// The loop stops early if a script quits partway through the frames.
		for(int f = 0; f < frames && Engine.running; f++){
			// The same axes and buttons are handed to the pad for every frame of the line.
			MogaInput.SetFrame(axes, buttons);
			Engine.Step();
		}
	}

	static float Num (string s) {
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static Vector2 Point (string s) {
		string[] xy = s.Split(',');
		return new Vector2(Num(xy[0]), Num(xy[1]));
	}

	// Prints each shown GUIText and TextMesh (name: text) and GUITexture (name: screen rectangle).
	public static void Show (TextWriter output) {
		foreach(GameObject go in new List<GameObject>(Engine.sceneObjects)){
			GUIText text = go.GetComponent<GUIText>();
			if(text && text.enabled) output.WriteLine("text " + go.name + ": " + Escape(text.text));
			TextMesh mesh = go.GetComponent<TextMesh>();
			// A TextMesh whose object has no renderer still counts as shown.
			if(mesh && (!go.renderer || go.renderer.enabled)) output.WriteLine("mesh " + go.name + ": " + Escape(mesh.text));
			GUITexture tex = go.GetComponent<GUITexture>();
			if(tex && tex.enabled){
				Rect r = tex.GetScreenRect();
				// The "0.#" format prints at most one decimal, for example 123.45 is printed as
				// 123.5.
				output.WriteLine(string.Format(CultureInfo.InvariantCulture, "texture {0}: x={1:0.#} y={2:0.#} w={3:0.#} h={4:0.#}", go.name, r.x, r.y, r.width, r.height));
			}
		}
	}

	static string Escape (string s) {
		return s == null ? "" : s.Replace("\n", "\\n");
	}
}
