// The example host's scenes: builds "menu" and "game" and their prefabs in code, in place of scene
// files, with placeholder values for art. GUI elements sit at viewport points (0..1) with a zero
// scale and a pixel inset centred on that point.
using System.Collections.Generic;
using UnityEngine;

public static class Scenes {
	public static void Register () {
		Engine.RegisterScene("menu", BuildMenu);
		Engine.RegisterScene("game", BuildGame);
	}

	/// <summary>
	/// The parent is set before localPosition so that pos is taken relative to the parent; with no
	/// parent it is a world position.
	/// </summary>
	public static GameObject Obj (string name, Vector3 pos, Transform parent = null, string tag = null) {
		GameObject go = new GameObject(name);
		if(parent) go.transform.parent = parent;
		go.transform.localPosition = pos;
		if(tag != null) go.tag = tag;
		return go;
	}

	/// <summary>
	/// A zero scale leaves the on-screen size to pixelInset alone, and the inset is centred on the
	/// viewport point: with the defaults it is (-100, -30, 200, 60).
	/// </summary>
	public static GUITexture Button (string name, float vx, float vy, Transform parent = null, float w = 200, float h = 60) {
		GameObject go = Obj(name, new Vector3(vx, vy, 0), parent);
		go.transform.localScale = Vector3.zero;
		GUITexture t = go.AddComponent<GUITexture>();
		t.pixelInset = new Rect(-w / 2, -h / 2, w, h);
		return t;
	}

	public static GUIText Text (string name, float vx, float vy, string text, Transform parent = null) {
		GUIText t = Obj(name, new Vector3(vx, vy, 0), parent).AddComponent<GUIText>();
		t.text = text;
		return t;
	}

	public static T Add<T> (GameObject go) where T : Component {
		return go.AddComponent<T>();
	}

	public static BoxCollider Box (GameObject go, Vector3 size, Vector3 center, bool trigger = false) {
		BoxCollider b = go.AddComponent<BoxCollider>();
		b.size = size;
		b.center = center;
		b.isTrigger = trigger;
		return b;
	}

	public static MeshRenderer Rend (GameObject go) {
		return go.AddComponent<MeshRenderer>();
	}

	/// <summary>
	/// The renderer is added first because Show treats a TextMesh as hidden when its renderer is
	/// disabled.
	/// </summary>
	static TextMesh Mesh (GameObject go, string text) {
		Rend(go);
		TextMesh m = go.AddComponent<TextMesh>();
		m.text = text;
		return m;
	}

	static void Global () {
		// The tag is set so that scripts can find this object by tag, and its AudioSource becomes
		// the background music player.
		GameObject g = Obj("GlobalGameObject", Vector3.zero, null, "GlobalGameObject");
		g.AddComponent<GlobalGameObject>().backgroundMusic = g.AddComponent<AudioSource>();
	}

	public static void BuildMenu () {
		Add<Camera>(Obj("Main Camera", new Vector3(0, 1, -10), null, "MainCamera"));
		Global();
		// The menu's three buttons sit at the screen centre in a column, at heights 0.6, 0.45 and
		// 0.3.
		Menu menu = Add<Menu>(Obj("Menu", Vector3.zero));
		menu.playBtn = Button("playBtn", 0.5f, 0.6f);
		menu.sandboxBtn = Button("sandboxBtn", 0.5f, 0.45f);
		menu.aboutBtn = Button("aboutBtn", 0.5f, 0.3f);
		GameObject about = Obj("AboutPanel", Vector3.zero);
		AboutPanel ap = Add<AboutPanel>(about);
		ap.aboutBg = Button("aboutBg", 0.5f, 0.5f, about.transform, 800, 500);
		ap.backBtn = Button("backBtn", 0.5f, 0.15f, about.transform);
		// The panel is built in the scene and then marked as a prefab, so its scripts are not
		// woken and Menu works only on the copies it instantiates.
		menu.aboutPanelPrefab = Engine.MakePrefab(about);
	}

	public static void BuildGame () {
		Global();
		Font font = new Font();
		// The Game and InputHandler components share this object, and the input handler keeps a
		// reference to the game.
		GameObject gameObj = Obj("Game", Vector3.zero, null, "GameController");
		Game game = Add<Game>(gameObj);
		InputHandler input = Add<InputHandler>(gameObj);
		input.gameController = game;

		// The forklift, at ResetPos facing +z; its fork in front at floor height.
		Obj("ResetPos", Vector3.zero);
		// ResetPos is created first so that the Find call below can locate it.
		GameObject fl = Obj("forklift", Vector3.zero);
		game.forklift = fl;
		Add<Rigidbody>(fl);
		AudioSource engine = Add<AudioSource>(fl);
		// Only the "steer" clip is registered; it holds no animation data.
		Add<Animation>(fl).AddClip(new AnimationClip(), "steer");
		Box(fl, new Vector3(1.4f, 2, 2.6f), new Vector3(0, 1, 0));
		ForkliftComponent fc = Add<ForkliftComponent>(fl);
		input.forklift = fc;
		fc.ResetPos = GameObject.Find("ResetPos").transform;
		fc.ShadowProjector = Obj("ShadowProjector", Vector3.zero).transform;
		fc.engineAudio = engine;
		fc.collisionAudio = Add<AudioSource>(Obj("collisionAudio", Vector3.zero, fl.transform));
		fc.skidmarks = Add<Skidmarks>(Obj("Skidmarks", Vector3.zero));
		WheelCollider[] wheels = new WheelCollider[4];
		for(int i = 0; i < 4; i++){
			// Even indices are on the left (x -0.6) and odd on the right; indices 0 and 1 are at
			// the front (z 0.9). For example, wheel 3 sits at (0.6, 0.4, -0.9), rear right.
			Vector3 p = new Vector3(i % 2 == 0 ? -0.6f : 0.6f, 0.4f, i < 2 ? 0.9f : -0.9f);
			// Only the first wheel gets the wheel_collider tag.
			GameObject w = Obj("wheelCollider" + i, p, fl.transform, i == 0 ? "wheel_collider" : null);
			wheels[i] = Add<WheelCollider>(w);
			Add<WheelAlightment>(Obj("wheelModel" + i, p, fl.transform)).CorrespondingCollider = wheels[i];
		}
		// The two front wheels are the steering pair.
		fc.SteerLeftWheel = wheels[0];
		fc.SteerRightWheel = wheels[1];
		fc.NonSteerLeftWheel = wheels[2];
		fc.NonSteerRightWheel = wheels[3];
		GameObject forkObj = Obj("fork", new Vector3(0, 0, 1.4f), fl.transform, "fork");
		Add<AudioSource>(forkObj);
		Box(forkObj, new Vector3(1.2f, 0.1f, 1.2f), new Vector3(0, 0.05f, 0.6f));
		ForkComponent fork = Add<ForkComponent>(forkObj);
		// The forklift and the input handler both drive the same fork component.
		fc.fork = input.fork = fork;
		fork.aimPoint = Obj("aimPoint", new Vector3(0, 0.1f, 0.9f), forkObj.transform).transform;
		fork.forkIndicator = Obj("forkIndicator", new Vector3(0, 1.5f, 0), forkObj.transform);
		Rend(fork.forkIndicator);
		// A speed of (0, 1) scrolls the indicator's texture one full repeat per second along v.
		Add<UVAnimator>(fork.forkIndicator).speed = new Vector2(0, 1);
		GameObject arrow = Obj("directionArrow", new Vector3(0, 2.6f, 0), fl.transform);
		Rend(arrow);
		game.wantedPalletDirectionIndicator = arrow.transform;

		// Pallet markers: two rows at z 10 and 20; difficulty -1, -1, -1, 0, 0, 1 .. 9.
		for(int i = 0; i < 14; i++){
			// x runs from -12 to 12 in steps of 4 (i = 3 gives 0), with i from 0 to 6 in the z 10
			// row and the rest in the z 20 row.
			GameObject m = Obj("palletPos" + i, new Vector3(-12 + 4 * (i % 7), 0, i < 7 ? 10 : 20), null, "pallet_pos");
			Rend(m);
			Add<PalletPos>(m).difficulty = i < 3 ? -1 : i < 5 ? 0 : i - 4;
		}
		// The exit stands at (0, 0, 10), the same point as palletPos3.
		GameObject exit = Obj("palletExit", new Vector3(0, 0, 10));
		Rend(exit);
		// The exit's box is a trigger, so pallets can pass into it and be detected rather than
		// stopped.
		Box(exit, new Vector3(2.5f, 2, 2.5f), new Vector3(0, 1, 0), true);
		Add<PalletExitComponent>(exit).activeMat = new Material(Shader.Find("Diffuse"));
		game.palletExit = exit;

		// The sandbox props are grouped under one parent so the game can handle them as a single
		// object.
		GameObject sandbox = Obj("SandboxObjects", new Vector3(-20, 0, -10));
		Box(Obj("ramp", Vector3.zero, sandbox.transform), new Vector3(3, 0.5f, 4), new Vector3(0, 0.25f, 0));
		Box(Obj("crate", new Vector3(5, 0, 0), sandbox.transform), Vector3.one, new Vector3(0, 0.5f, 0));
		game.SandboxObjects = sandbox;

		GameObject pp = Obj("PointsPanel", Vector3.zero);
		PointsPanel points = Add<PointsPanel>(pp);
		points.textA = Text("textA", 0.02f, 0.95f, "0", pp.transform);
		// textB starts empty and at x 0, so the points panel presumably places it itself at run
		// time.
		points.textB = Text("textB", 0, 0.95f, "", pp.transform);
		points.textC = Text("textC", 0.02f, 0.89f, "", pp.transform);
		points.shadowFont = font;
		game.pointsPanel = points;

		// Cameras: the main one follows the forklift; the GUI one, away from the level, shows the
		// on-screen controls in front of it (fov 60, looking along +z).
		GameObject main = Obj("Main Camera", new Vector3(0, 4, -8), null, "MainCamera");
		Add<Camera>(main);
		SimpleFollower follower = Add<SimpleFollower>(main);
		follower.target = fl.transform;
		// Turning the scroll wheel changes the camera's follow distance, with a factor of 1.
		follower.controls = new List<CameraControl> { new CameraControl(TargetEnum.Distance, MouseCodeEnum.ScrollWheel, 1f) };
		input.camFollower = follower;
		// The GUI camera stands 1000 units away along x so that the level never enters its view.
		GameObject guiCamObj = Obj("GUICamera", new Vector3(1000, 0, 0));
		Camera guiCam = Add<Camera>(guiCamObj);
		guiCam.fieldOfView = 60;
		// The throttle stick sits below the view's centre line and the fork stick above it.
		input.throttleJoystick = Joystick("throttleJoystick", -0.5f, guiCam);
		input.forkJoystick = Joystick("forkJoystick", 0.4f, guiCam);

		// The wheel's parent is placed by ControlWheel.Start; it is put there now too so that the
		// ControlWheel object can sit at the wheel's viewport point (its touch angle centre).
		GameObject wheelParent = Obj("wheelParent", new Vector3(0, 0, 1.3f), guiCamObj.transform);
		GameObject wheelModel = Obj("steeringWheel", Vector3.zero, wheelParent.transform);
		// At 1280x720 the ratio is about 1.778, so on a normal screen (s = 1) the wheel's local
		// position is about (-0.871, -0.231, 1.3).
		float ratio = (float)Screen.width / Screen.height, s = Helper.isLargeScreen() ? 1.14f : 1f;
		wheelParent.transform.localPosition = new Vector3(-ratio * 0.49f * s, -ratio * 0.13f * s, 1.3f);
		// The world point is projected to pixels and then divided by the screen size to give the
		// 0..1 viewport point used for GUI objects.
		Vector3 sp = guiCam.WorldToScreenPoint(wheelModel.transform.position);
		ControlWheel wheel = Add<ControlWheel>(Obj("ControlWheel", new Vector3(sp.x / Screen.width, sp.y / Screen.height, 0)));
		wheel.steeringWheelModel = wheelModel.transform;
		wheel.GUICamera = guiCam;
		// The same ControlWheel is stored in both of the input handler's fields.
		input.controlWheel = input.steeringWheel = wheel;
		// The camera turn buttons sit at the top, and the brake sits low on the right.
		input.camLeftBtn = Button("camLeftBtn", 0.4f, 0.92f, null, 80, 80);
		input.camRightBtn = Button("camRightBtn", 0.6f, 0.92f, null, 80, 80);
		input.brakeBtn = Button("brakeBtn", 0.6f, 0.1f, null, 120, 80);
		input.optionsBtn = Button("optionsBtn", 0.95f, 0.92f, null, 80, 80);

		// Lights follow a grey lightmap on the floor under two ray casters.
		Texture2D lightmap = new Texture2D(4, 4);
		// Every pixel of the lightmap is the same mid grey, 0.6, so the approximated light is
		// uniform.
		for(int x = 0; x < 4; x++) for(int y = 0; y < 4; y++) lightmap.SetPixel(x, y, new Color(0.6f, 0.6f, 0.6f));
		// Apply commits the SetPixel changes to the texture.
		lightmap.Apply();
		LightmapData data = new LightmapData();
		data.lightmapFar = lightmap;
		LightmapSettings.lightmaps = new LightmapData[] { data };
		GameObject floor = Obj("Floor", new Vector3(0, -0.1f, 0));
		floor.transform.localScale = new Vector3(60, 0.1f, 60);
		Add<MeshCollider>(floor);
		// Index 0 refers to the only entry in LightmapSettings.lightmaps, set just above.
		Rend(floor).lightmapIndex = 0;
		LightmapLightApproximator approx = Add<LightmapLightApproximator>(Obj("LightApproximator", Vector3.zero));
		approx.lights = new List<Light> { Add<Light>(Obj("Light", new Vector3(0, 10, 0))) };
		approx.rayCasterTransforms = new List<Transform> {
			Obj("rayCaster0", new Vector3(-6, 1, -5)).transform, Obj("rayCaster1", new Vector3(6, 1, -5)).transform };

		// Screen layout helpers.
		GUITexture vignette = Button("vignette", 0.5f, 0.5f, null, 512, 256);
		Add<ScreenGUITexture>(vignette.gameObject);
		GUITexture logo = Button("logo", 0.12f, 0.8f, null, 128, 64);
		Add<DPIGUITexture>(logo.gameObject);
		GUIText hint = Text("hintText", 0.5f, 0.04f, "Bring the wanted pallet to the marked exit");
		Add<TextWithShadow>(hint.gameObject).shadowFont = font;

		// Prefabs.
		GameObject bubble = Obj("speechBubble", Vector3.zero);
		Rend(bubble);
		Add<SpeechBubble>(bubble).textMesh = Mesh(Obj("text", Vector3.zero, bubble.transform), "");
		Engine.MakePrefab(bubble);
		game.PalletPrefabs = new List<GameObject>();
		for(int i = 0; i < 9; i++){
			GameObject p = Obj("pallet" + i, Vector3.zero);
			Add<Rigidbody>(p);
			Box(p, new Vector3(1.2f, 0.2f, 1.0f), new Vector3(0, 0.1f, 0));
			Add<AudioSource>(p);
			Rend(p);
			Pallet pallet = Add<Pallet>(p);
			// Personalities cycle with i % 4, so pallets 0, 4 and 8 share the first type.
			pallet.personality = (Pallet.PersonalityType)(i % 4);
			pallet.speechPrefab = bubble;
			game.PalletPrefabs.Add(Engine.MakePrefab(p));
		}
		GameObject msg = Obj("message", Vector3.zero);
		// The shadow text sits slightly right, below and behind the message text, which the next
		// line puts on the parent itself.
		Add<GameMessage>(msg).shadow = Mesh(Obj("shadow", new Vector3(0.03f, -0.03f, 0.01f), msg.transform), "");
		Mesh(msg, "");
		game.messageTextPrefab = Engine.MakePrefab(msg);

		GameObject dp = Obj("DeliveredPanel", Vector3.zero);
		DeliveredPanel delivered = Add<DeliveredPanel>(dp);
		delivered.shadowFont = font;
		Button("bg", 0.5f, 0.5f, dp.transform, 600, 400);
		Button("pallet", 0.3f, 0.6f, dp.transform, 100, 100);
		Text("title", 0.5f, 0.75f, "Pallet delivered!", dp.transform);
		Transform texts = Obj("texts", Vector3.zero, dp.transform).transform;
		string[] labels = { "lblBase", "Base pay", "lblTimeBonus", "Time bonus", "lblDamages", "Damages", "lblTotal", "Total" };
		GUIText[] values = new GUIText[4];
		// Each row pairs a label's object name with its text; row i sits at height 0.55 - 0.07i,
		// giving 0.55, 0.48, 0.41 and 0.34.
		for(int i = 0; i < 4; i++){
			Text(labels[2 * i], 0.35f, 0.55f - 0.07f * i, labels[2 * i + 1], texts);
			values[i] = Text(new[] { "basePay", "timeBonus", "damages", "total" }[i], 0.65f, 0.55f - 0.07f * i, "", texts);
		}
		delivered.basePay = values[0];
		delivered.timeBonus = values[1];
		delivered.damages = values[2];
		delivered.total = values[3];
		game.deliveredPanelPrefab = Engine.MakePrefab(dp);

		GameObject cp = Obj("ControllerPanel", Vector3.zero);
		ControllerPanel controller = Add<ControllerPanel>(cp);
		controller.enableBtn = Button("enableBtn", 0.3f, 0.5f, cp.transform);
		controller.disableBtn = Button("disableBtn", 0.7f, 0.5f, cp.transform);
		GameObject op = Obj("OptionsPanel", Vector3.zero);
		OptionsPanel options = Add<OptionsPanel>(op);
		options.closeBtn = Button("closeBtn", 0.5f, 0.8f, op.transform);
		options.musicBtn = Button("musicBtn", 0.5f, 0.68f, op.transform);
		options.soundBtn = Button("soundBtn", 0.5f, 0.56f, op.transform);
		options.controllerBtn = Button("controllerBtn", 0.5f, 0.44f, op.transform);
		options.clearPalletsBtn = Button("clearPalletsBtn", 0.5f, 0.32f, op.transform);
		options.menuBtn = Button("menuBtn", 0.5f, 0.2f, op.transform);
		// The controller panel reaches the game only through the options panel prefab, which opens
		// it.
		options.controllerPanelPrefab = Engine.MakePrefab(cp);
		game.optionsPanelPrefab = Engine.MakePrefab(op);

		GameObject fx = Obj("palletDestroyed", Vector3.zero);
		ParticleSystem ps = Add<ParticleSystem>(fx);
		// The effect plays once for 1.5 seconds, and AutoDestroyingParticleFx is added to remove
		// it afterwards.
		ps.loop = false;
		ps.duration = 1.5f;
		Add<AutoDestroyingParticleFx>(fx);
		game.palletDestroyedPrefab = Engine.MakePrefab(fx);
	}

	// A joystick on the right of the GUI camera's view: the parent (holding Joystick3D) 2 units
	// ahead, x set by Joystick3D.Start; the stick model carries the collider that touches hit.
	static Joystick3D Joystick (string name, float y, Camera guiCam) {
		// The joystick is parented to the GUI camera, so it stays in that camera's view wherever
		// the camera is.
		GameObject parent = Obj(name, new Vector3(1.4f, y, 2), guiCam.transform);
		Joystick3D j = Add<Joystick3D>(parent);
		GameObject stick = Obj(name + "Model", Vector3.zero, parent.transform);
		Box(stick, new Vector3(0.4f, 0.6f, 0.4f), Vector3.zero);
		j.JoystickModel = stick.transform;
		j.JoystickModelParent = parent.transform;
		j.GUICamera = guiCam;
		return j;
	}
}
