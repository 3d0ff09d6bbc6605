/*
 * Checks pallet delivery, breaking, damage, speech, fork and exit tracking, scoring and spawn
 * choice. Each test seeds Random, starts the game and moves pallets by hand between Run calls.
 * Private members of game are reached through Field and Call. Events are sent straight through
 * Messenger2 to check that a stopped game ignores them.
 */
using System.Collections.Generic;
using AssemblyCSharp;
using UnityEngine;
using Xunit;

public class PalletTests : GameTest
{
	static int Count(string name) { return Engine.sceneObjects.FindAll(g => g.name == name).Count; }
	/// <summary>
	/// Reads the game's private stats, so points can be checked before they reach PlayerPrefs.
	/// </summary>
	static GameStats stats { get { return (GameStats)Field(game, "_gameStats"); } }

	[Fact]
	public void WantedPalletRestingInItsExitIsDelivered()
	{
		// A fixed seed keeps the spawn and exit choices repeatable.
		Random.seed = 1;
		StartGame();
		Run("1 G");
		pallets[0].transform.position = Get<Transform>("palletExit").position;
		// Reaching the exit logs OnPalletExit but awards nothing yet. Points come only after the
		// Run with H and two more steps.
		Run("3");
		Assert.Contains("OnPalletExit", log.ToString());
		Assert.Equal(0, stats.points);
		Assert.Equal(0, Count("DeliveredPanel(Clone)"));
		Run("1 H");
		Run("2");
		Assert.Equal(150, stats.points);
		DeliveredPanel d = Get<DeliveredPanel>("DeliveredPanel(Clone)");
		// Worked numbers: base 100 plus time bonus 50 minus 0 damages gives 150.
		Assert.Equal(new[] { "€100", "+ €50", "- €0", "€150" }, new[] { d.basePay.text, d.timeBonus.text, d.damages.text, d.total.text });
		Assert.Equal("1", Get<GUIText>("textA").text);
		Assert.Equal("€150", Get<GUIText>("textC").text);
		Assert.Equal(2, pallets.Count);
		Assert.Null(wanted);
		// After delivery no pallet is wanted. The replacement spawns only 168 steps later, and the
		// 150 points reach PlayerPrefs in that same step.
		Run("167");
		Assert.Equal(2, pallets.Count);
		Assert.Equal(0, PlayerPrefs.GetInt("points"));
		Run("1");
		Assert.Equal(3, pallets.Count);
		Assert.True(wanted == pallets[2]);
		Assert.Equal(150, PlayerPrefs.GetInt("points"));
	}

	[Fact]
	public void UpsideDownPalletBreaks()
	{
		PlayerPrefs.SetInt("points", 350);
		Random.seed = 1;
		StartGame();
		GameObject p0 = wanted;
		Run("1 G");
		GameObject p1 = wanted;
		p0.transform.position = new Vector3(-8, 0, -8);
		// p1 is flipped upside down while p0 is moved aside.
		p1.transform.rotation = Quaternion.Euler(180, 0, 0);
		Run("2");
		// Breaking p1 takes 200 off the 350 and removes p1. It also shows a destroyed effect and
		// message, and makes p0 wanted again.
		Assert.Equal(150, stats.points);
		Assert.False(p1);
		Assert.True(wanted == p0);
		Assert.Single(pallets);
		Assert.Equal(1, Count("palletDestroyed(Clone)"));
		Assert.Contains(Engine.sceneObjects, g => g.name == "message(Clone)" && g.GetComponent<TextMesh>().text == "Pallet destroyed!");
		p0.transform.rotation = Quaternion.Euler(0, 0, 180);
		Run("2");
		// A second break ends at 0 rather than -50, and a new wanted pallet replaces p0.
		Assert.Equal(0, stats.points);
		Assert.Single(pallets);
		Assert.True(wanted == pallets[0] && wanted != p0);
		Assert.Equal(2, Count("palletDestroyed(Clone)"));
		// The destroyed effects are gone within 90 steps.
		Run("90");
		Assert.Equal(0, Count("palletDestroyed(Clone)"));
	}

	[Fact]
	public void PalletTakesHitsSpeaksAndTracksTheFork()
	{
		Random.seed = 1;
		StartGame();
		Pallet p = wanted.GetComponent<Pallet>();
		p.personality = Pallet.PersonalityType.retarded;
		// Damage speech for this personality picks one of three lines. The bubble is parented to
		// the pallet and lasts between 170 and 185 steps.
		Call(p, "invokeSpeech", Pallet.SpeechType.damage, 1f);
		SpeechBubble b = Get<SpeechBubble>("speechBubble(Clone)");
		Assert.True(b.transform.parent == p.transform);
		Assert.Contains(b.textMesh.text, new[] { "Hodor!", "Umghhf!", "Huffghh!" });
		Run("170");
		Assert.True(b);
		Run("15");
		Assert.False(b);
		Rigidbody r = p.rigidbody;
		// A hit at speed 2.7 along x deals no damage and plays no sound. After the pallet is moved
		// away, a hit at (3,0,3), about 4.24, deals 4 damage and plays audio.
		r.velocity = new Vector3(2.7f, 0, 0);
		p.transform.position = new Vector3(0, 0.5f, 0);
		Run("1");
		Assert.Equal(0, p.damage);
		Assert.False(p.audio.isPlaying);
		p.transform.position = new Vector3(5, 0, 0);
		Run("1");
		r.velocity = new Vector3(3, 0, 3);
		p.transform.position = new Vector3(0, 0.5f, 0);
		Run("1");
		Assert.Equal(4, p.damage);
		Assert.True(p.audio.isPlaying);
		r.velocity = Vector3.zero;
		// Placing the pallet at the centre of the fork's bounds sets isOnFork and zeros
		// timeSinceOnFork.
		p.transform.position = Get<Collider>("fork").bounds.center;
		Run("2");
		Assert.True(p.isOnFork);
		Assert.Equal(0, p.timeSinceOnFork);
		PalletExitComponent e = Get<PalletExitComponent>("palletExit");
		p.transform.position = e.transform.position;
		Run("2");
		// The exit shows its active material while the wanted pallet is inside and drops it once
		// the pallet leaves.
		Assert.Same(e.activeMat, e.renderer.material);
		Assert.True(wanted == p.gameObject);
		p.transform.position = new Vector3(5, 0, 0);
		Run("1");
		Assert.NotSame(e.activeMat, e.renderer.material);
	}

	[Fact]
	public void AwardMultiplierAndSavedPoints()
	{
		PlayerPrefs.SetInt("points", 150);
		PlayerPrefs.SetInt("pallets_delivered", 12);
		StartGame();
		// A new GameStats reads the saved 150 points.
		GameStats s = new GameStats();
		Assert.Equal(150, s.points);
		Pallet p = wanted.GetComponent<Pallet>();
		p.age = 30;
		p.damage = 10;
		GameObject panel = (GameObject)Object.Instantiate(game.deliveredPanelPrefab);
		// Age 30 gives a 100 time bonus and damage 10 costs 40, so 100 + 100 - 40 = 260, added to
		// 150 for 410.
		s.AwardPoints(p, panel);
		Assert.Equal(410, s.points);
		DeliveredPanel d = panel.GetComponent<DeliveredPanel>();
		Assert.Equal(new[] { "€100", "+ €100", "- €40", "€260" }, new[] { d.basePay.text, d.timeBonus.text, d.damages.text, d.total.text });
		s.palletsDelivered = 9;
		// The multiplier goes from 1 to 2 as deliveries go from 9 to 10.
		s.updateSkillLevel();
		Assert.Equal(1, s.pointsMultip);
		s.palletsDelivered = 10;
		s.updateSkillLevel();
		Assert.Equal(2, s.pointsMultip);
	}

	[Fact]
	public void SpawnChoiceLeavesOutLastSpawnAndExit()
	{
		Random.seed = 1;
		StartGame();
		GameObject[] m = new GameObject[14];
		for (int i = 0; i < 14; i++) m[i] = GameObject.Find("palletPos" + i);
		HashSet<GameObject> a = new HashSet<GameObject>(), b = new HashSet<GameObject>();
		for (int i = 0; i < 200; i++) {
			// Over 200 draws from last spawn m0 and exit m3, difficulty 0 yields only m1, m2 and
			// m4, while -2 lets all 14 positions appear.
			a.Add((GameObject)Call(game, "getRandomPos", m[0], m[3], 0));
			b.Add((GameObject)Call(game, "getRandomPos", m[0], m[3], -2));
		}
		Assert.True(a.SetEquals(new[] { m[1], m[2], m[4] }));
		Assert.Equal(14, b.Count);
		Vector3 v = wanted.transform.position;
		GameObject x = wanted.GetComponent<Pallet>().wantedExit;
		// Each of eight new wanted pallets sits somewhere new and wants a different exit from the
		// last one. That exit is never at the pallet's own position and has difficulty at most 0.
		for (int i = 0; i < 8; i++) {
			Run("1 G");
			Run("1");
			Pallet p = wanted.GetComponent<Pallet>();
			Assert.NotEqual(v, p.transform.position);
			Assert.True(p.wantedExit != x && p.wantedExit.transform.position != p.transform.position);
			Assert.True(p.wantedExit.GetComponent<PalletPos>().difficulty <= 0);
			v = p.transform.position;
			x = p.wantedExit;
		}
	}

	[Fact]
	public void StoppedGameGetsNoPalletEvents()
	{
		Random.seed = 1;
		StartGame();
		Pallet p = wanted.GetComponent<Pallet>();
		// While the game runs, a direct exit event reaches it.
		Messenger2<Pallet>.Invoke(Game.EVENT_PALLET_EXIT, p);
		Assert.Contains("OnPalletExit", log.ToString());
		Click("optionsBtn");
		Click("menuBtn");
		Run("1");
		Assert.Equal("menu", Application.loadedLevelName);
		int n = log.ToString().Length;
		// After returning to the menu, exit and broken events log nothing and spawn no effect.
		Messenger2<Pallet>.Invoke(Game.EVENT_PALLET_EXIT, p);
		Messenger2<Pallet>.Invoke(Game.EVENT_PALLET_BROKEN, p);
		Assert.DoesNotContain("OnPalletExit", log.ToString().Substring(n));
		Assert.Equal(0, Count("palletDestroyed(Clone)"));
	}
}
