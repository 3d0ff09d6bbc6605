/*
 * Checks the forklift game's driving, fork, camera, controller and layout behaviour by feeding the
 * host text lines of a step count and inputs (keys, touches, pad values, mouse, scroll), then
 * reading scene objects. Each test begins in the menu that GameTest loads and enters play through
 * StartGame or, with multi-touch on, TouchGame. It then alternates Run calls with assertions,
 * reaching Game's private pallet fields by reflection. Touch and Wheel turn screen points and
 * wheel angles into touch lines.
 */
using System;
using System.IO;
using AssemblyCSharp;
using UnityEngine;
using Xunit;

public class DrivingTests : GameTest
{
	static WheelCollider W(int i) { return Get<WheelCollider>("wheelCollider" + i); }
	static Transform fork { get { return GameObject.Find("fork").transform; } }
	static SimpleFollower cam { get { return Get<SimpleFollower>("Main Camera"); } }
	static void Near(float e, float a, float d = 0.01f) { Assert.InRange(a, e - d, e + d); }
	static bool Same(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-3f; }

	/// <summary>
	/// The count leads the line and the touch follows; the double coordinates print with a dot
	/// because GameTest sets the invariant culture.
	/// </summary>
	void Touch(int id, double x, double y, int n = 1) { Run(n + " touch:" + id + ":" + x + "," + y); }

	void TouchGame()
	{
		Restart(true);
		Touch(0, 640, 432);
		Run("1");
		Run("1");
	}

	// One step per angle (radians) of a touch 80 px from the wheel centre.
	void Wheel(int n, params double[] a)
	{
		// The wheel's x and y are multiplied by 1280 and 720, so they are taken as fractions of
		// the screen; angle 0 puts the touch 80 px right of the centre, and 1.2 rad puts it about
		// 29 px right and 74.6 px up in y.
		Vector3 c = Get<ControlWheel>("ControlWheel").transform.position;
		foreach (double x in a) Touch(1, c.x * 1280 + 80 * Math.Cos(x), c.y * 720 + 80 * Math.Sin(x), n);
	}

	[Fact]
	public void KeyboardDriving()
	{
		StartGame();
		Run("10 UpArrow");
		Assert.True(W(0).motorTorque > 0 && W(3).motorTorque > 0);
		Run("30 S");
		Assert.True(W(0).motorTorque < 0);
		Run("30 W");
		Assert.True(W(0).motorTorque > 0);
		Run("10 LeftArrow");
		Assert.True(W(0).steerAngle < 0 && W(1).steerAngle < 0);
		Run("40 RightArrow");
		Assert.True(W(0).steerAngle > 0);
		Run("40 A");
		Assert.True(W(0).steerAngle < 0);
		Run("1 Space");
		for (int i = 0; i < 4; i++) Assert.Equal(100, W(i).brakeTorque);
		Transform f = forklift.transform;
		f.position = new Vector3(5, 0, 5);
		f.rotation = Quaternion.identity;
		Run("1 R");
		Assert.True(f.position == Get<Transform>("ResetPos").position);
		Near(-1, f.forward.z);
		Run("1 Escape");
		Assert.False(Engine.running);
		Assert.Contains("forklift", File.ReadAllText(prefsFile));
	}

	[Fact]
	public void DebugPalletKeys()
	{
		StartGame();
		GameObject first = wanted;
		Run("1 G");
		Assert.Equal(2, pallets.Count);
		Assert.True(wanted != first && pallets.Contains(wanted));
		Run("1 H");
		Assert.True(wanted.transform.position == wanted.GetComponent<Pallet>().getWantedExit().transform.position);
		Run("1 J");
		Assert.True(wanted.transform.position == fork.position);
		Assert.Equal(4, pallets.Count);
	}

	[Fact]
	public void ForkMovesStopsAndShowsLineUp()
	{
		StartGame();
		Transform f = fork;
		AudioSource a = f.GetComponent<AudioSource>();
		UVAnimator u = Get<UVAnimator>("forkIndicator");
		Assert.False(u.enabled);
		// Putting the wanted pallet 0.1 below the aim point is enough to light the line-up
		// indicator after one step.
		wanted.transform.position = GameObject.Find("aimPoint").transform.position - new Vector3(0, 0.1f, 0);
		Run("1");
		Assert.True(u.enabled);
		Run("30 K");
		Assert.False(u.enabled);
		// Reaching 0.5 in 30 steps is about 1/60 a step; the fork's sound is at 0.75 while it
		// moves and at 0 after ten idle steps.
		Near(0.5f, f.localPosition.y, 0.02f);
		Assert.Equal(0.75f, a.volume);
		Run("10");
		Assert.Equal(0, a.volume);
		Run("200 K");
		Assert.InRange(f.localPosition.y, 1.98f, 2);
		Run("300 M");
		Assert.InRange(f.localPosition.y, 0, 0.02f);
	}

	[Fact]
	public void TouchDriving()
	{
		TouchGame();
		Touch(0, 1082.3, 235.3);
		Touch(0, 1082.3, 285.3, 10);
		Assert.True((float)Field(forklift, "_throttleInput") > 0.5f && W(0).motorTorque > 0);
		// Touch 1 sweeps from 0 to 1.2 rad in steps of 0.4 and then holds 1.2 for ten steps; that
		// rise in angle must steer below -5.
		Wheel(1, 0, .4, .8, 1.2);
		Wheel(10, 1.2);
		Assert.True(W(0).steerAngle < -5);
		Touch(2, 1082.3, 453.5);
		Touch(2, 1082.3, 503.5, 30);
		Assert.True(fork.localPosition.y > 0.3f);
		Touch(3, 768, 72);
		Assert.Equal(100, W(0).brakeTorque);
		Touch(4, 512, 604.8);
		Near(90, cam.rotation);
		Touch(5, 768, 604.8);
		Near(0, cam.rotation);
		Touch(6, 640, 360);
		Touch(6, 800, 360);
		Run("1");
		Near(90, cam.rotation);
		Touch(7, 1216, 662.4);
		Run("1");
		Assert.True(GameObject.Find("OptionsPanel(Clone)"));
		Assert.False(Get<Camera>("GUICamera").enabled);
	}

	[Fact]
	public void MogaController()
	{
		StartGame();
		Click("optionsBtn");
		Click("controllerBtn");
		Click("enableBtn");
		Assert.Equal("Waiting for Controller...", Get<GUIText>("GUIText").text);
		Camera g = Get<Camera>("GUICamera");
		Assert.False(g.enabled);
		Assert.Equal(1, PlayerPrefs.GetInt("controller"));
		// pad:1 goes with every step once the controller is enabled; two such steps clear the
		// waiting text.
		Run("2 pad:1");
		Assert.False(GameObject.Find("GUIText"));
		Run("30 pad:1 pad:18=1 pad:0=-1 pad:14=-1");
		Assert.True(W(0).motorTorque > 0 && W(0).steerAngle < -5 && fork.localPosition.y > 0.3f);
		Run("1 pad:1 pad:96");
		Assert.Equal(100, W(0).brakeTorque);
		Run("1 pad:1 pad:97");
		Near(-90, cam.rotation);
		Run("1 pad:1 pad:99");
		Near(0, cam.rotation);
		Click("controllerBtn");
		Click("disableBtn");
		Assert.True(g.enabled);
		Assert.Equal(0, PlayerPrefs.GetInt("controller"));
	}

	[Fact]
	public void CameraFollowsTurnsAndZooms()
	{
		StartGame();
		SimpleFollower c = cam;
		Transform t = c.transform, f = forklift.transform;
		f.position = new Vector3(10, 0, 0);
		W(0).rpm = W(1).rpm = 250;
		Run("1");
		Assert.True(Same(new Vector3(0.5f, 4, -8), t.position));
		Near(3.2f, SmoothCameraAdvanced.LookAtOffset.y, 1e-4f);
		Assert.True(Same((f.position + SmoothCameraAdvanced.LookAtOffset - t.position).normalized, t.forward));
		Run("1 Q");
		Near(90, c.rotation);
		Run("1 E");
		Near(0, c.rotation);
		Run("1 scroll:1");
		// One scroll unit takes 100/60 off the distance of 8, leaving about 6.33.
		Near(8 - 100f / 60, c.distance, 1e-4f);
	}

	[Fact]
	public void ForkliftBody()
	{
		StartGame();
		ForkliftComponent fc = forklift;
		Transform f = fc.transform, p = wanted.transform;
		f.position = new Vector3(3, 0, 3);
		f.rotation = Quaternion.Euler(180, 0, 0);
		// Left upside down, the forklift is still upside down after 200 steps and upright at the
		// origin 45 steps later.
		Run("200");
		Assert.True(f.up.y < 0);
		Run("45");
		Assert.True(f.position == Vector3.zero && f.up.y > 0.99f);

		AudioSource a = fc.collisionAudio;
		// Parking the pallet 20 units away for one step comes first, so each call brings the
		// pallet against the forklift anew at (1.2, 0.5, 0) with speed v along x.
		Action<float> hit = v => {
			fc.rigidbody.velocity = new Vector3(v, 0, 0);
			p.position = new Vector3(20, 0, 0);
			Run("1");
			p.position = new Vector3(1.2f, 0.5f, 0);
			Run("1");
		};
		hit(1.9f);
		Assert.False(a.isPlaying);
		hit(3);
		Assert.True(a.isPlaying);
		a.Stop();
		hit(3);
		Assert.False(a.isPlaying);
		// The 60 steps of waiting mean the last silent hit comes from muting sound effects, not
		// from the previous hit.
		Run("60");
		Persistent.getInstance().setSfxMuted(true);
		hit(3);
		Assert.False(a.isPlaying);

		Skidmarks s = Get<Skidmarks>("Skidmarks");
		// A forward slip of 0.4 on wheel 2 leaves no marks; a sideways slip of -1 starts a strip
		// at mark 0 that mark 1 continues, with intensity held at 1.
		W(2).groundHit = new WheelHit { forwardSlip = 0.4f };
		Run("20");
		Assert.Equal(0, s.count);
		W(2).groundHit = new WheelHit { sidewaysSlip = -1 };
		Run("20");
		Assert.True(s.count >= 2);
		Assert.Equal(-1, s.marks[0].lastIndex);
		Assert.Equal(0, s.marks[1].lastIndex);
		Assert.Equal(1, s.marks[0].intensity);

		W(0).rpm = W(1).rpm = 500;
		Run("120");
		Near(2, fc.engineAudio.pitch);
	}

	[Fact]
	public void WheelsAndLights()
	{
		StartGame();
		WheelCollider c = W(2);
		c.steerAngle = 30;
		c.rpm = 60;
		Run("10");
		WheelAlightment m = Get<WheelAlightment>("wheelModel2");
		// 60 rpm is 360 degrees a second, so 60 after ten steps matches steps of 1/60 s.
		Near(60, m.RotationValue, 1e-3f);
		Quaternion q = c.transform.rotation * Quaternion.Euler(54, 30, 0), r = m.transform.rotation;
		Assert.True(Same(q * Vector3.forward, r * Vector3.forward) && Same(q * Vector3.up, r * Vector3.up));
		Run("110");
		Near(0.6f, Get<Light>("Light").intensity);
	}

	[Fact]
	public void ScreenLayout()
	{
		StartGame();
		Rect r = Get<GUITexture>("vignette").GetScreenRect();
		Assert.Equal((0f, 40f, 1280f, 640f), (r.x, r.y, r.width, r.height));
		Vector3 s = GameObject.Find("logo").transform.localScale;
		Near(0.1f / (1280f / 720), s.x, 1e-5f);
		Near(0.05f, s.y, 1e-5f);
		Run("5");
		GUIText h = Get<GUIText>("hintText");
		GameObject sh = Assert.Single(Engine.sceneObjects.FindAll(g => g.name.StartsWith("hintText(")));
		Assert.True(sh.transform.parent == h.transform);
		Assert.True(sh.GetComponent<GUIText>().pixelOffset == new Vector2(2, -2));
		h.GetComponent<TextWithShadow>().setText("Go");
		Assert.Equal("Go", h.text);
		Assert.Equal("Go", sh.GetComponent<GUIText>().text);
	}

	[Fact]
	public void CameraControlReadsMouseFirstThenKey()
	{
		StartGame();
		SimpleFollower c = cam;
		c.controls.Add(new CameraControl(TargetEnum.Height, KeyCode.Z, MouseCodeEnum.X, 1));
		Run("1 mouse:100,0");
		float h = c.height;
		// The first step only sets the pointer at x 100; moving it 10 px with Z held must raise
		// height by exactly 100/60, Z alone by 1/60, and no input not at all.
		Run("1 mouse:110,0 Z");
		Near(h + 100f / 60, c.height, 1e-4f);
		h = c.height;
		Run("1 Z");
		Near(h + 1f / 60, c.height, 1e-5f);
		h = c.height;
		Run("1");
		Assert.Equal(h, c.height);
	}

	[Fact]
	public void ControlWheelWrapsAtTheSeamAndClamps()
	{
		TouchGame();
		ControlWheel w = Get<ControlWheel>("ControlWheel");
		// Going from 3 to -3 crosses the seam at pi, so only the short way of 2 pi - 6, about 0.28
		// rad, counts; a rise in angle lowers getRotation by that amount over pi.
		Wheel(1, 3, -3);
		Near(-(2 * Mathf.PI - 6) / Mathf.PI, w.getRotation(), 1e-3f);
		Wheel(1, 3);
		Near(0, w.getRotation(), 1e-3f);
		// The 1 rad move from 3 to 4 is expected to count as only 0.5 rad, so a single step's
		// change is capped.
		Wheel(1, 4);
		Near(-0.5f / Mathf.PI, w.getRotation(), 1e-3f);
		// Seven more steps of 0.4 would add 2.8 rad to the 0.5, past pi, so getRotation stops at
		// -1; going back 0.4 to 6.4 then leaves pi - 0.4 rad.
		Wheel(1, 4.4, 4.8, 5.2, 5.6, 6, 6.4, 6.8);
		Assert.Equal(-1, w.getRotation());
		Wheel(1, 6.4);
		Near(-(Mathf.PI - 0.4f) / Mathf.PI, w.getRotation(), 1e-3f);
	}
}
