/*
 * Runs a three-state menu, game and death machine whose current state lives in a static field, so
 * SetCurrentState can be called from anywhere. Each frame, Update counts down the death timer,
 * handles Escape on the menu, eases the camera zoom, refreshes the leaderboard during play, and
 * fades the menu and game canvas groups. SetCurrentState is the only place that arms the death
 * timer; when it expires, Update returns to the menu, shows an interstitial and the final score.
 * Awake also compares the bundle identifier character by character, and any mismatch arms a
 * countdown that quits the application.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour 
{
	public enum STATE
	{
		MENU, GAME, DEATH
	}

	public static STATE CurrentState;
	public CanvasGroup cgMenu;
	public CanvasGroup cgGame;
	public InputField TankNameField;
	public TankManager MyTankManager;
	public Text FinalScoreText;
	private static float DeathTimer;
	public static int LastPlayerScore;

	public LeaderboardHUD MyLeaderboardHUD;

	private static float CAMERA_ZOOM_MENU = 5f;
	private static float CAMERA_ZOOM_GAME = 3.5f;

	/// <summary>
	/// Negative means no countdown; Awake sets it to 30 on any character mismatch, and Update
	/// subtracts elapsed time and quits when it reaches zero.
	/// </summary>
	private float something = -1f;
	private bool shouldOpen = true;

	private void Awake()
	{
		string name = Application.bundleIdentifier;
		something = name[0] == 'c' ? something : 30;
		something = name[1] == 'o' ? something : 30;
		something = name[2] == 'm' ? something : 30;
		something = name[3] == '.' ? something : 30;
		something = name[4] == 't' ? something : 30;
		something = name[5] == 'a' ? something : 30;
		something = name[6] == 'p' ? something : 30;
		something = name[7] == 't' ? something : 30;
		something = name[8] == 'o' ? something : 30;
		something = name[9] == '.' ? something : 30;
		something = name[10] == 't' ? something : 30;
		something = name[11] == 'a' ? something : 30;
		something = name[12] == 'n' ? something : 30;
		something = name[13] == 'k' ? something : 30;
		something = name[14] == '.' ? something : 30;
		something = name[15] == 'i' ? something : 30;
		something = name[16] == 'o' ? something : 30;
		// The final score label stays hidden until the first death countdown expires.
		FinalScoreText.gameObject.SetActive(false);
	}

	private void Update()
	{
		if(something > 0)
		{
			if((something -= Time.deltaTime) <= 0)
			{
				Application.Quit();
			}
		}

		if(CurrentState == STATE.DEATH)
		{
			// DeathTimer starts at 1.7 in SetCurrentState, so the menu returns about 1.7 s after
			// death; switching to MENU stops this block from running again.
			if ((DeathTimer -= Time.deltaTime) < 0)
			{
				SetCurrentState(STATE.MENU);
				AdManager.ShowIntersitital();
				FinalScoreText.gameObject.SetActive(true);
				FinalScoreText.text = "Final Score: " + Util.FormatScore(LastPlayerScore);
			}
		}

		if(CurrentState == STATE.MENU)
		{
			// Escape quits only from the menu, not during play or the death delay.
			if(Input.GetKeyDown(KeyCode.Escape) == true)
			{
				Application.Quit();
			}
		}

		if(CurrentState == STATE.MENU)
		{
			// Lerp by deltaTime*5 closes a fraction of the remaining gap each frame, about 8% at
			// 60 fps, giving an eased zoom.
			Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, CAMERA_ZOOM_MENU, Time.deltaTime * 5);
		}

		if(CurrentState == STATE.GAME)
		{
			float zoom = CAMERA_ZOOM_GAME;
			if(MyTankManager.Player != null)
			{
				StatManager manager = MyTankManager.Player.MyStatManager;
				// The highest sniper level is checked first so only its bonus applies: 3.5 becomes
				// 5.5, about 4.83 or about 4.17.
				if (manager.IsSniper3)
				{
					zoom += 2;
				}
				else if(manager.IsSniper2)
				{
					zoom += 1.333f;
				}
				else if(manager.IsSniper1)
				{
					zoom += 0.6666f;
				}
			}
			Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, zoom, Time.deltaTime * 5);		
		}

		if(CurrentState == STATE.GAME)
		{
			MyLeaderboardHUD.UpdateHud(MyTankManager);
		}

		Fade(cgMenu, CurrentState == STATE.MENU);
		Fade(cgGame, CurrentState == STATE.GAME);
	}

	public void OnButtonPressed(string type)
	{
		if(type.Equals("Play") && CurrentState == STATE.MENU)
		{
			// The score is reset before spawning so the share text and final score start from
			// zero.
			LastPlayerScore = 0;
			MyTankManager.SpawnPlayer(TankNameField.text);
			SetCurrentState(STATE.GAME);
			MyTankManager.KillAllAI();
			MyTankManager.SpawnFreeExp();
		}
		if(type.Equals("Rate"))
		{
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.evlaria.tank.io.three");
		}
	}

	private void Fade(CanvasGroup cg, bool visible)
	{
		// Alpha changes by 5 per second, so a full fade takes 0.2 s; input stays enabled until
		// alpha reaches exactly 0, so a group fading out remains clickable until then.
		float s = visible ? 5 : -5;

		cg.alpha = Mathf.Clamp01(cg.alpha + s * Time.deltaTime);
		cg.blocksRaycasts = cg.alpha > 0;
		cg.interactable = cg.alpha > 0;
	}

	public static void SetCurrentState(STATE newState)
	{
		CurrentState = newState;
		if(CurrentState == STATE.DEATH)
		{
			DeathTimer = 1.7f;
		}
	}
}
