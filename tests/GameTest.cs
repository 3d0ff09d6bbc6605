// Test base: a fresh engine, its own PlayerPrefs file, the example's scenes with "menu" loaded, the game's log
// captured, and the tracking request sent through http_proxy to a listener on this machine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using AssemblyCSharp;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a new instance, so the constructor and Dispose bracket every test: console output
/// goes to log and errors, and anything written to errors fails the test.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected StringWriter log = new StringWriter(), errors = new StringWriter();
	protected string prefsFile = Path.GetTempFileName();
	TextWriter _out = Console.Out, _err = Console.Error;

	static GameTest()
	{
		// Coordinates joined into host lines then print with a dot in every locale.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// Port 0 lets the system pick a free loopback port; each connection gets one read of the
		// request and a fixed 200 reply whose body, tracked, is the 7 bytes Content-Length names,
		// and is then closed.
		TcpListener proxy = new TcpListener(IPAddress.Loopback, 0);
		proxy.Start();
		new Thread(() => {
			while (true) {
				using (TcpClient c = proxy.AcceptTcpClient()) {
					NetworkStream s = c.GetStream();
					s.ReadAtLeast(new byte[4096], 1, false);
					byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 7\r\nConnection: close\r\n\r\ntracked");
					s.Write(answer, 0, answer.Length);
				}
			}
		}) { IsBackground = true }.Start();
		// Set once here, so requests the WWW stub sends during the run go to this listener instead
		// of the network.
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)proxy.LocalEndpoint).Port);
	}

	protected GameTest()
	{
		Console.SetOut(log);
		Console.SetError(errors);
		// Static fields outlive a test, so these are set again before each one.
		Persistent.isSandboxGame = false;
		GlobalGameObject.lastInterstitialAt = -100;
		Restart();
	}

	// A new start of the program on the same PlayerPrefs file.
	protected void Restart(bool touch = false)
	{
		Engine.Reset();
		Input.multiTouchEnabled = touch;
		MogaInput.connected = false;
		MogaInput.SetFrame(null, null);
		MogaInput.SetFrame(null, null);
		// Reloading the same file keeps prefs saved before a Restart; GetTempFileName creates the
		// file empty, so the first load finds nothing.
		PlayerPrefs.UseFile(prefsFile);
		Scenes.Register();
		Application.LoadLevel("menu");
	}

	public void Dispose()
	{
		Console.SetOut(_out);
		Console.SetError(_err);
		File.Delete(prefsFile);
		// The console is restored and the file deleted before this assert, so a failure here
		// leaves neither behind.
		Assert.Equal("", errors.ToString());
	}

	protected void Run(string line) { Host.RunLine(line, log); }

	protected static Vector2 Centre(string name)
	{
		Rect r = GameObject.Find(name).GetComponent<GUITexture>().GetScreenRect();
		return new Vector2(r.x + r.width / 2, r.y + r.height / 2);
	}

	protected void Click(string name)
	{
		Vector2 c = Centre(name);
		Run("1 click:" + c.x + "," + c.y);
		Run("1");
	}

	// Menu -> game, and the game's first Update (delayedInit).
	protected void StartGame(bool sandbox = false)
	{
		Click(sandbox ? "sandboxBtn" : "playBtn");
		Run("1");
	}

	protected static T Get<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }
	protected static Game game { get { return Get<Game>("Game"); } }
	protected static ForkliftComponent forklift { get { return Get<ForkliftComponent>("forklift"); } }
	protected static List<GameObject> pallets { get { return (List<GameObject>)Field(game, "_pallets"); } }
	protected static GameObject wanted { get { return (GameObject)Field(game, "_wantedPallet"); } }

	protected static object Field(object o, string name)
	{
		// Private fields declared in base classes are not found this way, and an unknown name
		// gives a null FieldInfo and so a NullReferenceException.
		return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
	}
	protected static object Call(object o, string name, params object[] args)
	{
		return o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, args);
	}
}
