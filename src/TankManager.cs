/*
 * Runs the game field: Awake makes the box field through BoxManager, one draw pool per kind of
 * object and 15 AI tanks, and each Update runs one frame in a fixed order. That frame takes the
 * camera's view as MinX..MaxY, feeds joystick input to the player, updates every tank (its AI
 * first), places a pooled gun on each and turns fire requests into bullets. BoxManager then moves
 * bullets, resolves tank contacts and updates the boxes in view. Dead tanks are handled next, the
 * player by removal and the DEATH state and AI by respawning; then Draw places pooled sprites,
 * health bars and names, and the camera follows the player. Each pool is used only between its
 * StartOfFrame and EndOfFrame calls.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Owns the field, the tanks and the pools that draw them; runs one game frame each Update.
/// </summary>
public class TankManager : MonoBehaviour
{
	public static float BOX_SCALE = 0.3f;
	public static float BOX_BIG_SCALE = 0.5f;
	public static float BOX_HUGE_SCALE = 0.9f;

	private static int BOX_COUNT = 2000;
	private static int BOX_BIG_COUNT = 500;
	private static int BOX_HUGE_COUNT = 100;
	private static int AI_COUNT = 15;
	/// <summary>
	/// Must match GunPrefabs' length: Awake reads GunPrefabs[0..22], and Update indexes the pools
	/// by WeaponID.
	/// </summary>
	private static int WEAPON_COUNT = 23;
	private static int POOL_SIZE = 32;
	private static float TANK_SCALE = 0.5f;
	/// <summary>
	/// Exclusive upper bound of the free EXP each AI tank gets in SpawnFreeExp, so 0 to 2999.
	/// </summary>
	private static int FREE_EXP_MAX = 3000;

	public SpriteRenderer BoxPrefab;
	public SpriteRenderer BoxBigPrefab;
	public SpriteRenderer BoxHugePrefab;
	public GameObject BulletPrefab;
	public GunInfo[] GunPrefabs;
	public HealthBar HealthBarPrefab;
	public NameObject NameObjectPrefab;

	public ChoiceGroup MyChoiceGroup;
	public StatBarGroup MyStatBarGroup;
	public EXPGroup MyEXPGroup;

	/// <summary>
	/// The player is appended after the 15 AI tanks and removed when it dies; AI tanks stay in the
	/// list and are respawned in place.
	/// </summary>
	public List<TankController> AllTanks = new List<TankController>();
	public TankController Player;

	/// <summary>
	/// The camera's view rectangle in world units, set at the start of each Update.
	/// </summary>
	public float MinX, MaxX, MinY, MaxY;

	private BoxManager MyBoxManager;
	private SpriteRendererContainer[] BoxContainers;
	private GameObjectContainer BulletContainer;
	private GunInfoContainer[] GunContainers;
	private HealthBarContainer HealthBars;
	private NameObjectContainer Names;

	void Awake()
	{
		MyBoxManager = new BoxManager(this, BOX_COUNT, BOX_BIG_COUNT, BOX_HUGE_COUNT);

		BoxContainers = new SpriteRendererContainer[] {
			new SpriteRendererContainer(BoxPrefab, POOL_SIZE),
			new SpriteRendererContainer(BoxBigPrefab, POOL_SIZE),
			new SpriteRendererContainer(BoxHugePrefab, POOL_SIZE)
		};
		BulletContainer = new GameObjectContainer(BulletPrefab, POOL_SIZE);
		GunContainers = new GunInfoContainer[WEAPON_COUNT];
		for (int i = 0; i < WEAPON_COUNT; i++)
		{
			GunContainers[i] = new GunInfoContainer(GunPrefabs[i], POOL_SIZE);
		}
		HealthBars = new HealthBarContainer(HealthBarPrefab, POOL_SIZE);
		Names = new NameObjectContainer(NameObjectPrefab, POOL_SIZE);

		// AI tanks are named "Tank 1" to "Tank 15"; only they get an AIManager, which Update's
		// null check and Respawn rely on.
		for (int i = 0; i < AI_COUNT; i++)
		{
			TankController tank = NewTank("Tank " + (i + 1));
			tank.MyAIManager = new AIManager(tank, this, MyBoxManager);
		}
	}

	private TankController NewTank(string name)
	{
		TankController tank = new TankController(this);
		tank.Name = name;
		tank.Scale = TANK_SCALE;
		// Uniform in [1, 99) on both axes.
		tank.Position = new Vector2(Random.Range(1f, 99f), Random.Range(1f, 99f));
		tank.Health = tank.MyStatManager.GetMaxHP();
		AllTanks.Add(tank);
		return tank;
	}

	/// <summary>
	/// Linear search returning the first tank with that OwnerID, or null when none has it.
	/// </summary>
	public TankController GetTankByID(int id)
	{
		for (int i = 0; i < AllTanks.Count; i++)
		{
			if (AllTanks[i].OwnerID == id)
			{
				return AllTanks[i];
			}
		}
		return null;
	}

	public void SpawnPlayer(string name)
	{
		// The player goes at the end of AllTanks, and the choice, stat-bar and EXP UI are bound to
		// its stat manager.
		Player = NewTank(name);
		Player.IsPlayer = true;
		MyChoiceGroup.Init(Player.MyStatManager);
		MyStatBarGroup.Init(Player.MyStatManager);
		MyEXPGroup.Init(Player.MyStatManager);
	}

	/// <summary>
	/// Respawns rather than removes, so AllTanks keeps its count and order.
	/// </summary>
	public void KillAllAI()
	{
		for (int i = 0; i < AllTanks.Count; i++)
		{
			if (!AllTanks[i].IsPlayer)
			{
				Respawn(AllTanks[i]);
			}
		}
	}

	public void SpawnFreeExp()
	{
		for (int i = 0; i < AllTanks.Count; i++)
		{
			if (!AllTanks[i].IsPlayer)
			{
				AllTanks[i].MyStatManager.AddExp(EXP_TYPE.NORMAL, Random.Range(0, FREE_EXP_MAX));
			}
		}
	}

	private void Respawn(TankController tank)
	{
		// Stats are reset before health is read, so health becomes the max HP of the reset stats.
		// Only AI tanks reach this, and their AIManager was set in Awake.
		tank.MyStatManager.Reset();
		tank.Health = tank.MyStatManager.GetMaxHP();
		tank.Position = new Vector2(Random.Range(1f, 99f), Random.Range(1f, 99f));
		tank.MyAIManager.SetAI(tank.MyAIManager.aiGrind);
	}

	void Update()
	{
		Camera cam = Camera.main;
		Vector3 center = cam.transform.position;
		float halfHeight = cam.orthographicSize;
		// Example: orthographicSize 5 and aspect 1.6 with the camera at (50, 50) give X 42..58 and
		// Y 45..55.
		float halfWidth = halfHeight * cam.aspect;
		MinX = center.x - halfWidth;
		MaxX = center.x + halfWidth;
		MinY = center.y - halfHeight;
		MaxY = center.y + halfHeight;

		// Input reaches the player only in the GAME state and while it is alive; IsShooting is
		// rewritten every frame, so releasing the shoot stick stops fire on the next frame.
		if (MainMenu.CurrentState == MainMenu.STATE.GAME && Player != null)
		{
			if (CanvasJoystick.MoveHeld)
			{
				Player.AddToMoveVector(CanvasJoystick.MoveDirection);
			}
			if (CanvasJoystick.ShootHeld)
			{
				Player.RotateTowards(CanvasJoystick.ShootAngle);
			}
			Player.IsShooting = CanvasJoystick.ShootHeld;
		}

		// Gun pools are opened before the tank loop and closed after it, because GetObject is
		// called for each tank inside it.
		for (int i = 0; i < GunContainers.Length; i++)
		{
			GunContainers[i].StartOfFrame();
		}
		for (int i = 0; i < AllTanks.Count; i++)
		{
			TankController tank = AllTanks[i];
			// Only AI tanks have an AIManager, and its Update runs before the tank's own Update.
			if (tank.MyAIManager != null)
			{
				tank.MyAIManager.Update();
			}
			tank.Update();

			// WeaponID indexes the 23 gun pools, so it must be 0 to 22.
			GunInfo gun = GunContainers[tank.MyStatManager.WeaponID].GetObject();
			gun.transform.position = tank.Position;
			gun.transform.rotation = Quaternion.Euler(0, 0, tank.ForwardAngle);
			gun.transform.localScale = new Vector3(tank.Scale, tank.Scale, 1);
			if (tank.TrySpawningBullet)
			{
				MyBoxManager.SpawnBullet(tank, gun);
				// Cleared once the bullet is spawned, so one request gives one bullet.
				tank.TrySpawningBullet = false;
			}
		}
		for (int i = 0; i < GunContainers.Length; i++)
		{
			GunContainers[i].EndOfFrame();
		}

		// Bullets move before tank contacts are checked, and only boxes inside the current view
		// are updated.
		MyBoxManager.UpdateBullets();
		MyBoxManager.UpdateTankInteraction(AllTanks);
		MyBoxManager.UpdateArea_BoxOnly(MinX, MaxX, MinY, MaxY);

		// Walks backwards because RemoveAt shifts later tanks down; a forward loop would skip the
		// tank after a removed player.
		for (int i = AllTanks.Count - 1; i >= 0; i--)
		{
			TankController tank = AllTanks[i];
			if (tank.Health > 0)
			{
				continue;
			}
			if (tank.IsPlayer)
			{
				AllTanks.RemoveAt(i);
				Player = null;
				// With Player null, the input block and the camera follow stop from this frame on.
				MainMenu.SetCurrentState(MainMenu.STATE.DEATH);
			}
			else
			{
				Respawn(tank);
			}
		}

		// Drawing comes after the deaths are handled, so a dead player gets no health bar or name
		// this frame.
		Draw();

		if (Player != null)
		{
			// Keeps the camera's z; the view rectangle uses the old position until the next frame.
			cam.transform.position = new Vector3(Player.Position.x, Player.Position.y, center.z);
		}
	}

	private void Draw()
	{
		for (int i = 0; i < BoxContainers.Length; i++)
		{
			BoxContainers[i].StartOfFrame();
		}
		BulletContainer.StartOfFrame();
		HealthBars.StartOfFrame();
		Names.StartOfFrame();

		// The view is widened by one unit on each side, so objects that straddle an edge are still
		// drawn.
		List<List<BoxNode>> nodes = MyBoxManager.GetBoxNodes(MinX - 1, MaxX + 1, MinY - 1, MaxY + 1);
		for (int i = 0; i < nodes.Count; i++)
		{
			for (int j = 0; j < nodes[i].Count; j++)
			{
				BoxNode node = nodes[i][j];
				// BoxType's first three values index BoxContainers (small 0, big 1, huge 2), so
				// both orders must match; BULLET uses its own pool.
				Transform t = node.boxType == BoxType.BULLET ? BulletContainer.GetObject().transform : BoxContainers[(int)node.boxType].GetObject().transform;
				t.position = new Vector3(node.x, node.y);
				t.rotation = Quaternion.Euler(0, 0, node.r);
				t.localScale = new Vector3(node.Scale, node.Scale, 1);
			}
		}

		for (int i = 0; i < AllTanks.Count; i++)
		{
			TankController tank = AllTanks[i];
			HealthBar bar = HealthBars.GetObject();
			// The bar sits one Scale below the tank's centre, 0.5 units at TANK_SCALE. The percent
			// is health over max HP, so 30/120 gives 0.25.
			bar.transform.position = new Vector3(tank.Position.x, tank.Position.y - tank.Scale);
			bar.SetHealthPercent((float)tank.Health / tank.MyStatManager.GetMaxHP());

			NameObject nameObject = Names.GetObject();
			// Names live on the canvas, so each is placed at the screen point one Scale above its
			// tank.
			nameObject.transform.position = Camera.main.WorldToScreenPoint(new Vector3(tank.Position.x, tank.Position.y + tank.Scale));
			nameObject.TrySettingName(tank.Name);
			nameObject.TrySettingScore(tank.MyStatManager.TOTAL_EXP);
		}

		for (int i = 0; i < BoxContainers.Length; i++)
		{
			BoxContainers[i].EndOfFrame();
		}
		BulletContainer.EndOfFrame();
		HealthBars.EndOfFrame();
		Names.EndOfFrame();
	}
}
