using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// One test a job of the game, through the scene that the start builds and its commands.
public class JobTests : IDisposable
{
	readonly StringWriter log = new StringWriter();
	readonly TextWriter console = Console.Out;
	readonly Scene scene;

	public JobTests()
	{
		Console.SetOut(log);
		MainMenu.SetCurrentState(MainMenu.STATE.MENU);
		scene = Scene.Build();
	}

	public void Dispose()
	{
		Console.SetOut(console);
	}

	string Do(params string[] commands)
	{
		foreach (string command in commands) scene.Do(command);
		return scene.Show();
	}

	TankController Player { get { return scene.Tanks.Player; } }

	int Count(string text) { return Regex.Matches(log.ToString(), Regex.Escape(text)).Count; }

	[Fact]
	public void MenuShowsWhileAiTanksRoamAndFarm()
	{
		Vector2[] before = scene.Tanks.AllTanks.Select(t => t.Position).ToArray();
		string screen = Do("frames 60");
		Assert.Contains("state MENU, menu alpha 1.00, game alpha 0.00", screen);
		Assert.Contains("tanks 15, names 15, health bars 15", screen);
		Assert.True(scene.Drawn("Box") > 0);
		Assert.True(scene.Tanks.AllTanks.Zip(before).Count(p => !p.First.Position.Equals(p.Second)) >= 10);
	}

	[Fact]
	public void PlaySpawnsTheNamedPlayerAndRestartsTheAi()
	{
		TankController ai = scene.Tanks.AllTanks[0];
		ai.MyStatManager.AddExp(EXP_TYPE.NORMAL, 100000);
		string screen = Do("frames 20", "name Ann", "play");
		Assert.Contains("state GAME", screen);
		Assert.Equal("Ann", Player.Name);
		Assert.Contains(Player, scene.Tanks.AllTanks);
		Assert.True(ai.MyStatManager.TOTAL_EXP < 3000);
		Assert.Contains(scene.Tanks.AllTanks, t => !t.IsPlayer && t.MyStatManager.TOTAL_EXP > 0);
	}

	[Fact]
	public void SticksMoveAimAndFire()
	{
		Do("frames 20", "play", "frames 20");
		Vector2 start = Player.Position;
		int side = start.x < 50 ? 1 : -1;
		Do(side > 0 ? "move 0" : "move 180", "shoot 90");
		Assert.Equal(new Vector2(side, 0), CanvasJoystick.MoveDirection);
		RectTransform back = scene.Joystick.MoveButtonBack;
		Assert.Equal(86.4f, (scene.Joystick.MoveButtonKnob.position - back.position).magnitude, 2);
		int bullets = 0;
		for (int i = 0; i < 60; i++)
		{
			scene.Do("frames 1");
			bullets = Math.Max(bullets, scene.Drawn("Bullet"));
		}
		Assert.True(bullets > 0);
		Assert.True((Player.Position - start).magnitude > 0.3f);
		Assert.Equal(90, Player.ForwardAngle, 2);
		Do("move off", "shoot off");
		Assert.False(CanvasJoystick.MoveHeld || Player.IsShooting);
		Assert.Equal(back.position, scene.Joystick.MoveButtonKnob.position);
	}

	[Fact]
	public void ExpFillsTheBarAndLevelsUp()
	{
		Do("frames 20", "play");
		StatManager stats = Player.MyStatManager;
		stats.AddExp(EXP_TYPE.BOX_HUGE);
		string screen = Do("frames 120");
		Assert.True(stats.Level >= 4);
		Assert.Contains("Lv." + stats.Level + ", bar width", screen);
		Assert.InRange(scene.Exp.YellowBar.sizeDelta.x, 31, 292.3f);
		Assert.Contains("points x" + (stats.Level - 1), screen);
	}

	[Fact]
	public void StatPanelSlidesInAndAButtonRaisesAStat()
	{
		Do("frames 20", "play");
		StatManager stats = Player.MyStatManager;
		stats.AddExp(EXP_TYPE.BOX_BIG);
		string screen = Do("frames 60", "stat 1");
		Assert.Contains("stats 0 1 0 0 0 0, points x" + stats.StatPoints + ", panel x 120", screen);
		Assert.Equal(1, stats.Stats[1]);
		while (stats.StatPoints > 0) Do("stat 4");
		Assert.Contains("panel x -120", Do("frames 60"));
	}

	[Fact]
	public void NewWeaponChoiceChangesTheWeaponAndZoom()
	{
		Do("frames 20", "play");
		Player.MyStatManager.AddExp(EXP_TYPE.NORMAL, 1140);
		string screen = Do("frames 60");
		Assert.Contains("choice panel: 0", screen);
		Assert.Contains("panel x -120", screen);
		screen = Do("choose 17", "frames 120");
		Assert.Contains("choice panel: none", screen);
		Assert.Contains("weapon 17", screen);
		Assert.Contains("camera size 4.17", screen);
		Assert.Contains("panel x 120", screen);
	}

	[Fact]
	public void AiTanksPickStatsAndWeaponsByThemselves()
	{
		Do("frames 20", "play");
		Assert.All(scene.Tanks.AllTanks.Where(t => !t.IsPlayer), t => Assert.Equal(0, t.MyStatManager.StatPoints));
		Assert.All(scene.Tanks.AllTanks.Where(t => t.MyStatManager.Level >= 10), t => Assert.NotEqual(0, t.MyStatManager.WeaponID));
	}

	[Fact]
	public void LeaderboardListsTheTopTenEvery800ms()
	{
		Do("frames 20", "name Ann", "play");
		int[] shown = scene.Leaderboard.LeaderBoardText.text.Trim().Split('\n')
			.Select(l => int.Parse(Regex.Match(l, @"\((\d+)\)").Groups[1].Value)).ToArray();
		Assert.Equal(10, shown.Length);
		Assert.Equal(shown.OrderByDescending(e => e), shown);
		Player.MyStatManager.AddExp(EXP_TYPE.NORMAL, 100000);
		Do("frames 30");
		Assert.DoesNotContain("Ann", scene.Leaderboard.LeaderBoardText.text);
		Do("frames 30");
		Assert.Matches(@"^Ann \(100\d\d\d\)\n", scene.Leaderboard.LeaderBoardText.text);
	}

	[Fact]
	public void NameScoreAndHealthBarOverEachTank()
	{
		Do("name Bo", "play");
		Player.MyStatManager.AddExp(EXP_TYPE.NORMAL, 1250);
		Player.Health = 50;
		Assert.Contains("names 16, health bars 16", Do("frames 1"));
		NameObject name = Engine.Objects.Select(o => o.GetComponent<NameObject>()).First(n => n != null && n.CurrentName == "Bo");
		Assert.Equal("1.2k", name.CurrentScoreText.text);
		Assert.Contains(Engine.Objects, o => o.GetComponent<HealthBar>() is HealthBar bar && bar.Pivot.localScale.x == Player.Health / 100f
			&& bar.transform.position.x == Player.Position.x);
		name.TrySettingScore(12345);
		Assert.Equal("12k", name.CurrentScoreText.text);
	}

	[Fact]
	public void DeathBringsBackTheMenuWithTheScoreAndAnAd()
	{
		Do("frames 20", "play");
		Player.MyStatManager.AddExp(EXP_TYPE.NORMAL, 1234);
		Player.TakeDamage(1000);
		int ads = Count("AdMob: interstitial shown");
		Assert.Contains("state DEATH", Do("frames 1"));
		Assert.Null(Player);
		Assert.Contains("state DEATH", Do("frames 100"));
		string screen = Do("frames 10");
		Assert.Contains("state MENU", screen);
		Assert.Matches(@"Final Score: 1,2\d\d\n", screen);
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		Assert.Equal("12,345", Util.FormatScore(12345));
		System.Globalization.CultureInfo.CurrentCulture = culture;
		Assert.True(Count("AdMob: interstitial shown") + Count("AdMob: interstitial loaded") > ads);
	}

	[Fact]
	public void RateOpensTheStorePage()
	{
		Do("frames 20", "rate");
		Assert.Contains("Application.OpenURL: https://play.google.com/store/apps/details?id=", log.ToString());
	}

	[Fact]
	public void EscapeQuitsAtTheMenuOnly()
	{
		Do("play", "frames 20", "escape");
		Assert.False(Application.HasQuit);
		Player.TakeDamage(1000);
		Do("frames 120", "escape");
		Assert.True(Application.HasQuit);
	}

	[Fact]
	public void ShareHidesControlsFreezesTimeSavesPngAndSendsTheIntent()
	{
		Do("frames 20", "play", "frames 20", "move 90", "share");
		Assert.Equal(0, Time.timeScale);
		Assert.False(CanvasJoystick.MoveHeld);
		Assert.Equal(1000, scene.Share.GGControls.GetComponent<RectTransform>().anchoredPosition.y);
		Assert.True(scene.Share.GGCrawlIOText.activeSelf);
		Assert.Equal(300 - 2058, scene.ScoreOffset.GetComponent<RectTransform>().anchoredPosition.y);
		Do("frames 5");
		string path = Regex.Match(log.ToString(), @"Uri\.parse\(file://(.*?\.png)\)").Groups[1].Value;
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(path).Take(4));
		Assert.Contains("Intent.putExtra(EXTRA_TEXT, My score in", log.ToString());
		Assert.Contains("UnityPlayer.currentActivity.startActivity(android.content.Intent)", log.ToString());
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(0, scene.Share.GGControls.GetComponent<RectTransform>().anchoredPosition.y);
		Assert.Equal(260, scene.ScoreOffset.GetComponent<RectTransform>().anchoredPosition.y);
		Assert.True(scene.Share.RateButton.activeSelf);
		File.Delete(path);
	}

	[Fact]
	public void EachResumeSchedules30DailyReminders()
	{
		Do("pause", "resume");
		Assert.Equal(30, Count("Notification "));
		Assert.Contains("Notification 30: Tank.io: The Game in 2592000 s", log.ToString());
		Do("pause");
		Assert.Equal(30, Count("Notification "));
		Do("resume");
		Assert.Equal(60, Count("Notification "));
	}

	[Fact]
	public void AdsShowOnlyWhenLoadedAndReloadAfterClose()
	{
		int shown = Count("AdMob: interstitial shown");
		AdManager.ShowIntersitital();
		AdManager.ShowIntersitital();
		Assert.Equal(shown + 1, Count("AdMob: interstitial shown"));

		AdmobAdAgent.OnDismissScreenInterstitial();
		Assert.Contains("AdmobAdListener - OnDismissScreenInterstitial() Fired.", log.ToString());
		Assert.Contains("AdmobAdListener - OnReceiveAdInterstitial() Fired.", log.ToString());
		Assert.True(AdmobAdListener.HasInterstitial);
	}

	[Fact]
	public void LayoutHelpersPlaceAndScaleFromTheScreen()
	{
		Assert.Contains("score offset (0.00, 260.00), logo width 576 px", Do("frames 1"));
		Assert.Contains("touch area vertices 0", scene.Show());

		GameObject marker = new GameObject("Marker");
		Camera cam = Camera.main;
		marker.ScreenPlacement(ScreenPosition.UpperRight);
		Assert.Equal(50 + cam.orthographicSize * cam.aspect, marker.transform.position.x, 3);
		Assert.Equal(50 + cam.orthographicSize, marker.transform.position.y, 3);
		marker.transform.ScreenPlacement(ScreenPosition.LowerMiddle, new Vector2(108, 54));
		Assert.Equal(new Vector3(50 + 0.2f * cam.orthographicSize, 50 - 0.9f * cam.orthographicSize, 0).ToString(), marker.transform.position.ToString());
	}

	[Fact]
	public void WrongAppIdentifierQuitsAfter30Seconds()
	{
		Do("frames 1780");
		Assert.False(Application.HasQuit);
		Do("frames 20");
		Assert.True(Application.HasQuit);
	}
}
