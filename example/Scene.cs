/*
 * Builds in code the object tree that a Unity scene file would hold: camera, canvas with menu and
 * game groups, the HUD parts, the touch sticks and the prefabs handed to TankManager. It wires
 * each part's references to the others and then runs one frame. Do turns one typed command into
 * the call that a button press or stick drag would make, gated by Reaches on whether the target
 * CanvasGroup takes input, and then advances frames through Engine.Step. Show reads the same
 * objects back as text, and Drawn counts pool copies by name and position to tell what the last
 * frame placed.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: builds the scene that Unity would load, runs its frames and turns typed
/// commands into the events the scene's buttons and sticks would get.
/// </summary>
public class Scene
{
	/// <summary>
	/// Fixed frame time passed to every Engine.Step, so "frames 60" steps 60 × 1/60 = 1 s.
	/// </summary>
	public const float Step = 1f / 60;

	// Barrel angles of each weapon id, in degrees from the tank's forward.
	static readonly string[] Barrels = {
		"0", "0 180", "-10 10", "0", "0 120 240", "0 90 180 270", "-20 0 20", "-10 10 180",
		"0", "-5 5", "-30 -10 10 30", "0 60 120 180 240 300", "-10 0 10", "0 45 90 135 180 225 270 315",
		"0 72 144 216 288", "-5 5 180", "0", "0", "0", "0 180", "-5 5", "0", "0 180"
	};

	/// <summary>
	/// Filled only by Build; Do and Show reach the scene through these after it returns, and a
	/// Scene made any other way has them null.
	/// </summary>
	public MainMenu Menu;
	public TankManager Tanks;
	public LeaderboardHUD Leaderboard;
	public StatBarGroup StatBars;
	public ChoiceGroup Choices;
	public EXPGroup Exp;
	public CanvasJoystick Joystick;
	public ShareImageButton Share;
	public UIPosOffset ScoreOffset;
	public XScaleModifayer Logo;
	/// <summary>
	/// Move and shoot touch areas, index 0 and 1; Show sums the vertices each one draws.
	/// </summary>
	public EmptyGraphic[] TouchAreas;

	/// <summary>
	/// Order matters in part: each parent is made before its children, MainMenu gets both
	/// CanvasGroups before anything reads them, and the single Engine.Step runs only after every
	/// reference is set.
	/// </summary>
	public static Scene Build()
	{
		Engine.Clear();
		Scene s = new Scene();
		GameObject camera = new GameObject("Main Camera");
		camera.transform.position = new Vector3(50, 50, -10);
		camera.AddComponent<Camera>();

		Transform canvas = new GameObject("Canvas", typeof(RectTransform)).transform;
		// The canvas sits at the screen centre and is scaled so that 600 canvas units span the
		// screen height: with Screen.height 1200 the scale is 2, so the 300-wide name field covers
		// 600 px.
		canvas.position = new Vector3(Screen.width / 2f, Screen.height / 2f);
		canvas.localScale = Vector3.one * (Screen.height / 600f);
		CanvasGroup menu = Ui<CanvasGroup>("Menu", canvas);
		CanvasGroup game = Ui<CanvasGroup>("Game", canvas);
		// Both groups start at alpha 0, so neither shows until something raises its alpha.
		menu.alpha = game.alpha = 0;

		s.Menu = new GameObject("MainMenu").AddComponent<MainMenu>();
		s.Menu.cgMenu = menu;
		s.Menu.cgGame = game;
		s.Menu.TankNameField = Ui<InputField>("Name Field", menu.transform, 0, 50, 300, 40);
		s.Menu.FinalScoreText = Ui<Text>("Final Score", menu.transform, 0, 120, 400, 40);
		// The rate button is a bare RectTransform; near the end of Build it is handed to the share
		// button as RateButton.
		GameObject rate = Ui<RectTransform>("Rate Button", menu.transform, 0, -120, 200, 40).gameObject;

		s.Leaderboard = Ui<LeaderboardHUD>("Leaderboard", game.transform, 430, 200);
		s.Leaderboard.LeaderBoardText = Ui<Text>("Leaderboard Text", s.Leaderboard.transform, 0, 0, 200, 300);
		s.Menu.MyLeaderboardHUD = s.Leaderboard;

		s.Choices = Ui<ChoiceGroup>("Choices", game.transform, 0, 200);
		// Thirteen choice panels, all stacked at the same spot; Show reports the index of the
		// first active one, and "choose W" passes W to ChoiceGroup.OnButtonPressed.
		s.Choices.Choices = new RectTransform[13];
		for (int i = 0; i < 13; i++)
		{
			s.Choices.Choices[i] = Ui<RectTransform>("Choice " + i, s.Choices.transform, 0, 0, 400, 120);
		}

		s.StatBars = Ui<StatBarGroup>("Stat Bars", game.transform, -120, 191, 240, 200);
		s.StatBars.MyRectTransform = (RectTransform)s.StatBars.transform;
		s.StatBars.MyChoiceGroup = s.Choices;
		s.StatBars.StatPointLeftText = Ui<Text>("Points", s.StatBars.transform, 0, 110, 60, 30);
		s.StatBars.StatBars = new StatBar[6];
		for (int i = 0; i < 6; i++)
		{
			// Six bars stepped 30 units down from y 80 (80, 50, 20, -10, -40, -70). Each has ten
			// 16-wide cells 18 apart from x -90 to 72, and an add button at x 110.
			StatBar bar = Ui<StatBar>("Stat " + i, s.StatBars.transform, 0, 80 - 30 * i, 200, 25);
			// Per-stat colour: stat 0 is (0, 1, 0.5) and stat 5 is (1, 0.25, 0.5). Show counts a
			// cell as filled only when its colour equals this exactly.
			bar.ColorScheme = new Color(0.2f * i, 1 - 0.15f * i, 0.5f);
			bar.Bars = new Image[10];
			for (int j = 0; j < 10; j++)
			{
				bar.Bars[j] = Ui<Image>("Bar " + j, bar.transform, -90 + 18 * j, 0, 16, 20);
			}
			bar.AddButton = Ui<RectTransform>("Add", bar.transform, 110, 0, 25, 25).gameObject;
			s.StatBars.StatBars[i] = bar;
		}

		s.Exp = Ui<EXPGroup>("EXP", game.transform, 0, -270, 300, 30);
		s.Exp.YellowBar = Ui<RectTransform>("Yellow Bar", s.Exp.transform, -130, 0, 30, 30);
		s.Exp.LevelText = Ui<Text>("Level", s.Exp.transform, 0, 0, 100, 30);

		RectTransform controls = Ui<RectTransform>("Controls", game.transform);
		s.Joystick = Ui<CanvasJoystick>("Joystick", controls);
		s.TouchAreas = new EmptyGraphic[2];
		for (int i = 0; i < 2; i++)
		{
			// The move area is on the left at x -400 and the shoot area on the right at +400, each
			// 400 by 300, with a 200-unit back and a 100-unit knob centred in it.
			EmptyGraphic area = Ui<EmptyGraphic>(i == 0 ? "Move Area" : "Shoot Area", controls, i == 0 ? -400 : 400, -150, 400, 300);
			RectTransform back = Ui<RectTransform>("Back", area.transform, 0, 0, 200, 200);
			RectTransform knob = Ui<RectTransform>("Knob", back, 0, 0, 100, 100);
			s.TouchAreas[i] = area;
			if (i == 0)
			{
				s.Joystick.MoveJoystick = area.gameObject;
				s.Joystick.MoveButtonBack = back;
				s.Joystick.MoveButtonKnob = knob;
			}
			else
			{
				s.Joystick.ShootJoystick = area.gameObject;
				s.Joystick.ShootButtonBack = back;
				s.Joystick.ShootButtonKnob = knob;
			}
		}

		s.ScoreOffset = Ui<UIPosOffset>("Score", game.transform, 0, 0, 200, 40);
		s.ScoreOffset.yOffset = -40;
		s.Share = Ui<ShareImageButton>("Share Button", game.transform, 0, 0, 80, 80);
		s.Share.GGControls = controls.gameObject;
		// Parented to the canvas rather than the game group, and hidden at start.
		s.Share.GGCrawlIOText = Ui<Text>("Crawl Text", canvas, 0, -250, 400, 40).gameObject;
		s.Share.GGCrawlIOText.SetActive(false);
		s.Share.MyOffset = s.ScoreOffset;
		s.Share.RateButton = rate;
		s.Share.diffusion = new GameObject("Diffusion").AddComponent<Diffusion>();

		s.Tanks = new GameObject("TankManager").AddComponent<TankManager>();
		s.Menu.MyTankManager = s.Tanks;
		s.Tanks.MyChoiceGroup = s.Choices;
		s.Tanks.MyStatBarGroup = s.StatBars;
		s.Tanks.MyEXPGroup = s.Exp;
		s.Tanks.BoxPrefab = new GameObject("Box").AddComponent<SpriteRenderer>();
		s.Tanks.BoxBigPrefab = new GameObject("Big Box").AddComponent<SpriteRenderer>();
		s.Tanks.BoxHugePrefab = new GameObject("Huge Box").AddComponent<SpriteRenderer>();
		s.Tanks.BulletPrefab = new GameObject("Bullet");
		s.Tanks.BulletPrefab.AddComponent<SpriteRenderer>();
		// One gun object per Barrels entry, indexed by weapon id; TankManager.Awake builds a pool
		// from each of GunPrefabs[0] to [22], so Barrels needs at least 23 entries (it has exactly
		// 23).
		s.Tanks.GunPrefabs = new GunInfo[Barrels.Length];
		for (int i = 0; i < Barrels.Length; i++)
		{
			s.Tanks.GunPrefabs[i] = MakeGun(i);
		}
		s.Tanks.HealthBarPrefab = new GameObject("Health Bar").AddComponent<HealthBar>();
		s.Tanks.HealthBarPrefab.Pivot = new GameObject("Pivot").transform;
		s.Tanks.HealthBarPrefab.Pivot.SetParent(s.Tanks.HealthBarPrefab.transform);
		// The name prefab lives on the canvas because TankManager.Draw places its copies at screen
		// points from WorldToScreenPoint.
		NameObject name = Ui<NameObject>("Name", canvas, 0, 0, 200, 40);
		name.CurrentText = Ui<Text>("Name Text", name.transform, 0, 10, 200, 20);
		name.CurrentScoreText = Ui<Text>("Score Text", name.transform, 0, -10, 200, 20);
		s.Tanks.NameObjectPrefab = name;

		GameObject logo = new GameObject("Logo");
		logo.transform.position = new Vector3(50, 53);
		logo.AddComponent<SpriteRenderer>();
		s.Logo = logo.AddComponent<XScaleModifayer>();
		s.Logo.XMaxSize = 30;

		new GameObject("AdManager").AddComponent<AdManager>();
		new GameObject("AdmobAdListener").AddComponent<AdmobAdListener>();
		new GameObject("Notifications").AddComponent<PushNotificationHelper>();

		// One frame, so the first command meets a scene that has already run once.
		Engine.Step(Step);
		return s;
	}

	// A UI object under parent, at an anchored position with a size, holding T.
	static T Ui<T>(string name, Transform parent, float x = 0, float y = 0, float width = 0, float height = 0) where T : Component
	{
		RectTransform rect = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
		rect.SetParent(parent);
		rect.localScale = Vector3.one;
		rect.anchoredPosition = new Vector2(x, y);
		rect.sizeDelta = new Vector2(width, height);
		// When T is RectTransform the new transform itself is returned; for any other T a
		// component is added, so Ui<Text> gives a Text on a new object.
		return rect as T ?? rect.gameObject.AddComponent<T>();
	}

	/// <summary>
	/// Builds the gun for a weapon id from its Barrels entry. Each space-separated angle becomes a
	/// child barrel 0.6 units out along that angle and turned the same way, so "0 180" gives
	/// barrels at (0.6, 0) and (-0.6, 0). An id outside 0 to 22 throws IndexOutOfRangeException.
	/// </summary>
	public static GunInfo MakeGun(int weaponID)
	{
		GunInfo gun = new GameObject("Gun " + weaponID).AddComponent<GunInfo>();
		string[] angles = Barrels[weaponID].Split(' ');
		gun.Guns = new Transform[angles.Length];
		for (int i = 0; i < angles.Length; i++)
		{
			// InvariantCulture, so "-10" and any decimals parse the same under every locale.
			Quaternion turn = Quaternion.Euler(0, 0, float.Parse(angles[i], CultureInfo.InvariantCulture));
			gun.Guns[i] = new GameObject("Barrel").transform;
			gun.Guns[i].SetParent(gun.transform);
			gun.Guns[i].localPosition = turn * new Vector3(0.6f, 0);
			gun.Guns[i].localRotation = turn;
		}
		return gun;
	}

	// Runs one command, then its frames: one, or N for "frames N".
	public void Do(string line)
	{
		// Splits into the command and at most one argument, so "name Big Tank" keeps "Big Tank"
		// whole; a blank line gives an empty command and prints the help text.
		string[] words = line.Trim().Split(' ', 2);
		string arg = words.Length > 1 ? words[1].Trim() : "";
		int frames = 1;
		switch (words[0])
		{
			// A non-number throws FormatException here, before any frame runs, and Program reports
			// it; 0 or a negative count runs no frames.
			case "frames": frames = int.Parse(arg); break;
			case "name": Menu.TankNameField.text = arg; break;
			case "play": if (Reaches(Menu.cgMenu)) Menu.OnButtonPressed("Play"); break;
			case "rate": if (Reaches(Menu.cgMenu)) Menu.OnButtonPressed("Rate"); break;
			case "move": if (Reaches(Menu.cgGame)) Stick(arg, Joystick.MoveButtonBack, Joystick.MovePointerDown, Joystick.MoveDrag, Joystick.MovePointerUp); break;
			case "shoot": if (Reaches(Menu.cgGame)) Stick(arg, Joystick.ShootButtonBack, Joystick.ShootPointerDown, Joystick.ShootDrag, Joystick.ShootPointerUp); break;
			case "stat": if (Reaches(Menu.cgGame)) StatBars.OnButtonPressed(int.Parse(arg)); break;
			// Choices.Show must also be true, so a choice is only taken while the choice panel is
			// up.
			case "choose": if (Reaches(Menu.cgGame) && Choices.Show) Choices.OnButtonPressed(int.Parse(arg)); break;
			case "share": if (Reaches(Menu.cgGame)) Share.ShareImage(); break;
			// These four skip Reaches: pause, resume and the escape key go to the app whatever the
			// menu state, and show only reads.
			case "pause": Engine.PauseApp(true); break;
			case "resume": Engine.PauseApp(false); break;
			case "escape": Engine.PressKey(KeyCode.Escape); break;
			case "show": Console.Write(Show()); break;
			default: Console.WriteLine("commands: frames N, name TEXT, play, rate, move DEG|off, shoot DEG|off, stat I, choose W, share, pause, resume, escape, show"); break;
		}
		// Every command, even show or an unknown one, is followed by its frames; the loop stops
		// early once the game quits.
		for (int i = 0; i < frames && !Application.HasQuit; i++)
		{
			Engine.Step(Step);
		}
	}

	// As the event system: a press reaches only a group that takes input.
	static bool Reaches(CanvasGroup group)
	{
		// A press on a group that is not interactable is dropped with a note, as the event system
		// would drop it.
		if (!group.interactable) Console.WriteLine("(" + group.name + " does not take input now)");
		return group.interactable;
	}

	// Pointer down and drag at the angle, or pointer up for "off".
	static void Stick(string arg, RectTransform back, Action<BaseEventData> down, Action<BaseEventData> drag, Action<BaseEventData> up)
	{
		PointerEventData data = new PointerEventData();
		// The event starts at the stick back's world position; "off" lifts the pointer right
		// there.
		data.position = back.position;
		if (arg == "off")
		{
			up(data);
			return;
		}
		float angle = float.Parse(arg, CultureInfo.InvariantCulture) * Mathf.Deg2Rad;
		// The angle is in degrees counterclockwise from +x, with the pointer offset 100 units, so
		// 90 puts it 100 above the back's centre. Down and drag are sent together, so a single
		// command both presses and drags.
		data.position += new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * 100;
		down(data);
		drag(data);
	}

	public string Show()
	{
		// Builds one text block with one fact per line, reading state straight from the scene
		// objects.
		StringBuilder b = new StringBuilder();
		b.AppendFormat("state {0}, menu alpha {1:F2}, game alpha {2:F2}\n", MainMenu.CurrentState, Menu.cgMenu.alpha, Menu.cgGame.alpha);
		b.AppendFormat("name field: {0}\n", Menu.TankNameField.text);
		if (Menu.FinalScoreText.gameObject.activeSelf) b.AppendLine(Menu.FinalScoreText.text);
		// Leaderboard lines are indented two spaces; TrimEnd drops the trailing newline so no
		// empty indented line follows.
		b.AppendLine("leaderboard:\n  " + Leaderboard.LeaderBoardText.text.TrimEnd().Replace("\n", "\n  "));
		b.AppendFormat("{0}, bar width {1:F1}\n", Exp.LevelText.text, Exp.YellowBar.sizeDelta.x);
		// A stat's level is the count of cells coloured exactly like its bar's ColorScheme, giving
		// for example "3 0 0 0 0 0".
		b.AppendFormat("stats {0}, points {1}, panel x {2:F0}\n",
			string.Join(" ", StatBars.StatBars.Select(bar => bar.Bars.Count(i => i.color.Equals(bar.ColorScheme)))),
			StatBars.StatPointLeftText.text, StatBars.CurrentX);
		// FindIndex gives -1 when no panel is active, which is printed as none.
		int choice = Array.FindIndex(Choices.Choices, c => c.gameObject.activeSelf);
		b.AppendLine("choice panel: " + (choice < 0 ? "none" : choice.ToString()));
		// TankManager sets Player to null when the player dies, and then the player line is
		// skipped.
		TankController p = Tanks.Player;
		if (p != null)
		{
			b.AppendFormat("player {0} at {1}, health {2}/{3}, level {4}, score {5}, weapon {6}\n",
				p.Name, p.Position, p.Health, p.MyStatManager.GetMaxHP(), p.MyStatManager.Level, p.MyStatManager.TOTAL_EXP, p.MyStatManager.WeaponID);
		}
		b.AppendFormat("camera size {0:F2}, score offset {1}, logo width {2:F0} px\n",
			Camera.main.orthographicSize, ScoreOffset.GetComponent<RectTransform>().anchoredPosition, PreviewScreenUtil.getObjectBounds(Logo.gameObject).width);
		// Gun copies stand for tanks, since TankManager places one per tank each frame.
		b.AppendFormat("drawn: boxes {0}, bullets {1}, tanks {2}, names {3}, health bars {4}, touch area vertices {5}\n",
			Drawn("Box") + Drawn("Big Box") + Drawn("Huge Box"), Drawn("Bullet"), Drawn("Gun "), Drawn("Name"), Drawn("Health Bar"),
			TouchAreas.Sum(a => a.Draw().currentVertCount));
		return b.ToString();
	}

	// Pool copies of a prefab that this frame placed, not left at the pools' hiding place.
	public int Drawn(string prefab)
	{
		// A copy counts when its name starts with the prefab's name, ends in "(Clone)" and it lies
		// more than 0.01 from (150, 350). "Box" matches only small-box copies, since the others
		// start with "Big" or "Huge".
		return Engine.Objects.Count(o => o.name.StartsWith(prefab) && o.name.EndsWith("(Clone)")
			&& (o.transform.position - new Vector3(150, 350)).magnitude > 0.01f);
	}
}
