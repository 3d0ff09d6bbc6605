/*
 * Drives the menu and game scenes through the GameTest harness and checks the results in the
 * scene, the saved PlayerPrefs text and the log. Each test seeds PlayerPrefs, starts a level or
 * clicks into one, advances with Run, and reads state through the harness fields pallets, wanted,
 * forklift and game. The restore checks show the record layouts. A saved pallet record holds ID,
 * wanted exit ID, type, wanted flag, position and rotation. The forklift string holds position,
 * rotation and the fork's local y and z.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using AssemblyCSharp;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	/// <summary>
	/// The restore test traces these two saved pallet records. A has type 2, sits at (-12,0,10)
	/// with identity rotation and is not wanted. D is wanted, has type 5, sits at (1,0.2,3) and is
	/// turned to (0,0.6,0,0.8). The second field of each is the exit it wants.
	/// </summary>
	const string Rec = "A;-12,0,10;2;False;-12;0;10;0;0;0;1;", Rec2 = "D;12,0,20;5;True;1;0.2;3;0;0.6;0;0.8;";

	/// <summary>
	/// Matches exact names, so clones are found by their (Clone) suffix.
	/// </summary>
	static List<GameObject> All(string name) { return Engine.sceneObjects.FindAll(g => g.name == name); }
	/// <summary>
	/// Raw text of the PlayerPrefs backing file, where entries appear as a type letter, the key and
	/// the value separated by tabs.
	/// </summary>
	string Saved { get { return File.ReadAllText(prefsFile); } }

	[Fact]
	public void PlayStartsANormalGameWithAWantedPallet()
	{
		StartGame();
		Assert.Equal("game", Application.loadedLevelName);
		Assert.False(Persistent.isSandboxGame);
		Assert.Single(pallets);
		Assert.True(wanted == pallets[0]);
		Assert.True(Get<Renderer>("directionArrow").enabled);
		Assert.True(Get<Renderer>("palletExit").enabled);
		Assert.Null(GameObject.Find("SandboxObjects"));
	}

	[Fact]
	public void SandboxRestoresAndSpawnsNothing()
	{
		PlayerPrefs.SetString("pallets", Rec);
		PlayerPrefs.SetString("forklift", "3;0;4;0;0;0;1;0.5;1.4");
		StartGame(true);
		Assert.Equal("game", Application.loadedLevelName);
		Assert.True(Persistent.isSandboxGame);
		Assert.Empty(pallets);
		// The forklift stays at the origin although a saved position of (3,0,4) was set, so
		// sandbox ignores both the saved forklift and the saved pallets.
		Assert.Equal("(0.0, 0.0, 0.0)", forklift.transform.position.ToString());
		Assert.False(Get<Renderer>("directionArrow").enabled);
		Assert.False(Get<Renderer>("palletExit").enabled);
		Assert.NotNull(GameObject.Find("SandboxObjects"));
		Assert.Equal("(Sandbox Mode)", Get<GUIText>("textA").text);
	}

	[Fact]
	public void AboutPanelBlocksTheMenuUntilBack()
	{
		Click("aboutBtn");
		Assert.Single(All("AboutPanel(Clone)"));
		// While the about panel is open, play and a second about click change nothing: the level
		// stays menu and only one panel exists.
		Click("playBtn");
		Click("aboutBtn");
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.Single(All("AboutPanel(Clone)"));
		Click("backBtn");
		Assert.Empty(All("AboutPanel(Clone)"));
		Click("playBtn");
		Assert.Equal("game", Application.loadedLevelName);
	}

	[Fact]
	public void StartRestoresSavedStateOrResetsTheForklift()
	{
		StartGame();
		// With nothing saved, the forklift gets the reset rotation (0,1,0,0), a half turn about y.
		Assert.Equal("(0.0, 1.0, 0.0, 0.0)", forklift.transform.rotation.ToString());
		Restart();
		PlayerPrefs.SetString("pallets", Rec + Rec2);
		PlayerPrefs.SetString("forklift", "3;0.5;4;0;0.6;0;0.8;0.7;1.6");
		StartGame();
		// Spawn markers tagged pallet_pos are hidden once the game runs.
		foreach (GameObject p in Engine.sceneObjects.FindAll(g => g.tag == "pallet_pos")) Assert.False(p.renderer.enabled);
		Assert.Equal(2, pallets.Count);
		Assert.Equal("A (-12.0, 0.0, 10.0) 2", Desc(pallets[0]));
		Assert.Equal("D (1.0, 0.2, 3.0) 5", Desc(pallets[1]));
		Assert.Equal("(0.0, 0.6, 0.0, 0.8)", pallets[1].transform.rotation.ToString());
		// D's True flag makes it the wanted pallet, while A's False leaves it unwanted.
		Assert.True(wanted == pallets[1]);
		Assert.Equal("(3.0, 0.5, 4.0)", forklift.transform.position.ToString());
		Assert.Equal("(0.0, 0.6, 0.0, 0.8)", forklift.transform.rotation.ToString());
		// The last two forklift fields, 0.7 and 1.6, land in the fork's local y and z.
		Assert.Equal("(0.0, 0.7, 1.6)", forklift.transform.FindChild("fork").localPosition.ToString());
	}

	static string Desc(GameObject p)
	{
		Pallet c = p.GetComponent<Pallet>();
		return c.getID() + " " + p.transform.position + " " + c.getTypeID();
	}

	[Fact]
	public void BadSavedRecordsAreSkippedAndUnknownExitStillCounts()
	{
		// Neither B nor C ends up in the scene. B's type field x causes the parse error and C's
		// exit 99,0,99 causes the warning, while A and D still load.
		PlayerPrefs.SetString("pallets", Rec + "B;-12,0,10;x;False;0;0;0;0;0;0;1;C;99,0,99;1;False;0;0;0;0;0;0;1;" + Rec2);
		StartGame();
		Assert.Equal(2, pallets.Count);
		Assert.Equal("A D", Desc(pallets[0])[0] + " " + Desc(pallets[1])[0]);
		Assert.True(wanted == pallets[1]);
		Assert.Contains("WARNING: wanted exit not found, ID: 99,0,99", log.ToString());
		Assert.Contains("ERROR, there was a problem parsing saved data", log.ToString());
		// The next spawned pallet gets ID P3.
		Run("1 G");
		Assert.Equal("P3", pallets[2].GetComponent<Pallet>().getID());
	}

	[Fact]
	public void PointsPanelShowsDeliveriesAndPoints()
	{
		PlayerPrefs.SetInt("points", 1234567);
		PlayerPrefs.SetInt("pallets_delivered", 7);
		StartGame();
		GUIText b = Get<GUIText>("textB"), sb = Get<GUIText>("textB(Clone)");
		Assert.Equal("7", Get<GUIText>("textA").text);
		// Seven deliveries show as 7 over the /10 target with a 1x multiplier, and 1234567 points
		// are grouped with commas behind a euro sign.
		Assert.Equal("/10 Pallets 1x", b.text);
		Assert.Equal("€1,234,567", Get<GUIText>("textC").text);
		Assert.Equal("7", Get<GUIText>("textA(Clone)").text);
		Assert.Equal(b.text, sb.text);
		Assert.Equal("€1,234,567", Get<GUIText>("textC(Clone)").text);
		// Each text has a (Clone) copy with the same text, offset 2 pixels right and 2 down.
		Assert.True(sb.pixelOffset == b.pixelOffset + new Vector2(2, -2));
	}

	[Fact]
	public void FormatLargeNumberHandlesSignAndShortNumbers()
	{
		// The sign stays in front of the grouped digits, and values under 1000 get no separator.
		Assert.Equal("-4,500", Helper.formatLargeNumber(-4500));
		Assert.Equal("999", Helper.formatLargeNumber(999));
		Assert.Equal("1,000", Helper.formatLargeNumber(1000));
	}

	[Fact]
	public void GameMessagesFloatOverTheForkliftAndGo()
	{
		StartGame();
		List<GameObject> m = All("message(Clone)");
		Assert.Equal(2, m.Count);
		// Starting the game shows two messages, in this order.
		Assert.Equal("Game.OnEnable() New pallet arrived", m[0].GetComponent<TextMesh>().text + " " + m[1].GetComponent<TextMesh>().text);
		foreach (GameObject g in m) Assert.True(g.transform.parent == forklift.transform);
		// The second message starts 3 units above the forklift, and the first has risen past 3.1
		// after 30 steps.
		Assert.Equal(3f, m[1].transform.localPosition.y);
		Run("30");
		Assert.True(m[0].transform.localPosition.y > 3.1f);
		Run("100");
		// The first message is gone within 130 steps and the second within 250.
		Assert.Single(All("message(Clone)"));
		Run("120");
		Assert.Empty(All("message(Clone)"));
	}

	[Fact]
	public void OverlappingMessageWaitsHalfTheRest()
	{
		StartGame();
		// Letting 300 steps pass clears the start messages, so only a and b take part.
		Run("300");
		Call(game, "showGameMessage", "a", 3f);
		Run("60");
		Call(game, "showGameMessage", "b", 3f);
		// b overlaps a, so it is created but hidden: it is still hidden 58 steps later and shown
		// by 61.
		Renderer r = All("message(Clone)")[1].renderer;
		Run("58");
		Assert.False(r.enabled);
		Run("3");
		Assert.True(r.enabled);
	}

	[Fact]
	public void OptionsPanelMutesClearsClosesAndGoesToMenu()
	{
		StartGame();
		Run("1 G");
		List<GameObject> old = new List<GameObject>(pallets);
		Click("optionsBtn");
		// A second click on options does not open a second panel.
		Click("optionsBtn");
		Assert.Single(All("OptionsPanel(Clone)"));
		// The GUI camera is off while the panel is open.
		Assert.False(Get<Camera>("GUICamera").enabled);
		AudioSource music = Get<GlobalGameObject>("GlobalGameObject").backgroundMusic;
		Assert.True(music.isPlaying && forklift.engineAudio.isPlaying);
		Click("musicBtn");
		Assert.False(music.isPlaying);
		// Each mute stops its audio at once and is written straight to the prefs file.
		Assert.Contains("i\tmusic_mute\t1", Saved);
		Click("soundBtn");
		Assert.False(forklift.engineAudio.isPlaying);
		Assert.Contains("i\tsfx_mute\t1", Saved);
		// Clearing removes every pallet, including the one added by G, and spawns a single fresh
		// wanted pallet.
		Click("clearPalletsBtn");
		Assert.Single(pallets);
		Assert.DoesNotContain(pallets[0], old);
		Assert.True(wanted == pallets[0]);
		Click("closeBtn");
		Assert.Empty(All("OptionsPanel(Clone)"));
		Assert.True(Get<Camera>("GUICamera").enabled);
		// With controller set to 1, closing the panel leaves the GUI camera off.
		PlayerPrefs.SetInt("controller", 1);
		Click("optionsBtn");
		Click("closeBtn");
		Assert.False(Get<Camera>("GUICamera").enabled);
		Click("optionsBtn");
		string id = pallets[0].GetComponent<Pallet>().getID();
		Click("menuBtn");
		Assert.Equal("menu", Application.loadedLevelName);
		// Going to the menu saves the forklift and the pallets, with the current pallet's record
		// first.
		Assert.Contains("s\tpallets\t" + id + ";", Saved);
		Assert.Contains("s\tforklift\t", Saved);
	}

	[Fact]
	public void QuitSavesAndNextStartRestores()
	{
		PlayerPrefs.SetInt("points", 500);
		PlayerPrefs.SetInt("pallets_delivered", 2);
		StartGame();
		// Zeroing the prefs after start shows that quitting writes the in-memory stats, 500 and 2,
		// not the prefs values.
		PlayerPrefs.SetInt("points", 0);
		PlayerPrefs.SetInt("pallets_delivered", 0);
		Run("1 G");
		forklift.transform.position = new Vector3(2, 0, 3);
		string w = wanted.GetComponent<Pallet>().getID(), before = Desc(pallets[0]) + Desc(pallets[1]);
		// Escape stops the engine after saving.
		Run("1 Escape");
		Assert.False(Engine.running);
		string[] f = PlayerPrefs.GetString("pallets").Split(';');
		// The field three after the wanted pallet's ID is its wanted flag, and it is the only True
		// in the string.
		Assert.Equal("True", f[Array.IndexOf(f, w) + 3]);
		Assert.Single(f, x => x == "True");
		Assert.Contains("s\tforklift\t2;0;3;", Saved);
		Assert.Contains("i\tpoints\t500", Saved);
		Assert.Contains("i\tpallets_delivered\t2", Saved);
		// A fresh start restores both pallets, the same wanted pallet, the moved forklift and the
		// saved points.
		Restart();
		StartGame();
		Assert.Equal(before, Desc(pallets[0]) + Desc(pallets[1]));
		Assert.Equal(w, wanted.GetComponent<Pallet>().getID());
		Assert.Equal("(2.0, 0.0, 3.0)", forklift.transform.position.ToString());
		Assert.Equal("€500", Get<GUIText>("textC").text);
	}

	[Fact]
	public void GlobalObjectSurvivesPlaysMusicShowsAdsAndTracks()
	{
		GameObject g = GameObject.FindGameObjectWithTag("GlobalGameObject");
		StartGame();
		Assert.Single(Engine.sceneObjects.FindAll(o => o.tag == "GlobalGameObject"));
		// The object found in the menu is the same one in the game scene, and only one exists, so
		// it persists across the level load.
		Assert.True(GameObject.FindGameObjectWithTag("GlobalGameObject") == g);
		Assert.True(g.GetComponent<GlobalGameObject>().backgroundMusic.isPlaying);
		// Splitting on the text gives 2 parts, so it was logged exactly once.
		Assert.Equal(2, log.ToString().Split("HeyzapAds.start(").Length);
		Assert.Equal(2, log.ToString().Split("HZBannerAd.show(top, default)").Length);
		Assert.DoesNotContain("HZInterstitialAd", log.ToString());
		Stopwatch sw = Stopwatch.StartNew();
		// Tracking goes out over WWW, so the loop keeps running until the result is logged or 10
		// seconds pass.
		while (!log.ToString().Contains("WWW result: tracked") && sw.ElapsedMilliseconds < 10000) {
			Run("1");
			Thread.Sleep(5);
		}
		Assert.Contains("WWW result: tracked", log.ToString());
		Restart();
		PlayerPrefs.SetInt("music_mute", 1);
		// With music_mute set the music stays off. With global_pallets_delivered at 3 an
		// interstitial ad shows and time scale drops to 0.1, returning to 1 between 1190 and 1210
		// steps later.
		PlayerPrefs.SetInt("global_pallets_delivered", 3);
		StartGame();
		Assert.False(Get<GlobalGameObject>("GlobalGameObject").backgroundMusic.isPlaying);
		Assert.Contains("HZInterstitialAd.show(default)", log.ToString());
		Assert.Equal(0.1f, Time.timeScale);
		Run("1190");
		Assert.Equal(0.1f, Time.timeScale);
		Run("20");
		Assert.Equal(1f, Time.timeScale);
	}
}
