/*
 * Keeps every box and bullet in a 100 by 100 grid of cell lists and runs their movement and
 * collisions. Each node must sit in the list of cell (int)y*100+(int)x, so every method that moves
 * a node removes it from its old cell and adds it to the new one. SpawnBullet puts bullets in both
 * the grid and the bullets list, UpdateBullets moves them and drops spent ones, and
 * UpdateTankInteraction only marks bullets spent. Destroyed boxes are not freed: GiveExp credits
 * the killer and RecycleBox refills the box and moves it outside the MyTankManager rectangle.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoxManager
{

	/// <summary>
	/// Range for the random drift speed of new boxes; the unit drift direction is scaled to a
	/// length between these two values.
	/// </summary>
	private static float BOX_DRIFT_SPEED_MIN = 0.02f;
	private static float BOX_DRIFT_SPEED_MAX = 0.1f;
	/// <summary>
	/// Multiplied by the box's speed to get rotateDir after a bullet or tank hit.
	/// </summary>
	private static float BOX_ROTATE_AMOUNT = 70;

	/// <summary>
	/// Fraction of a bullet's velocity that is added to a box it hits.
	/// </summary>
	private static float BULLET_BOX_KNOCKBACK = 0.15f;

	public TankManager MyTankManager;

	/// <summary>
	/// Cell (x, y) is at index y*100 + x; a position maps to its cell by truncating both
	/// coordinates.
	/// </summary>
	private List<BoxNode>[] map = new List<BoxNode>[10000]; // 100 x 100 map being scrolled

	/// <summary>
	/// Starting health per box type; RecycleBox restores these values when a box respawns.
	/// </summary>
	private static int BOX_SMALL_HEALTH = 18;
	private static int BOX_BIG_HEALTH = 50;
	private static int BOX_HUGE_HEALTH = 100;

	/// <summary>
	/// ObjectPower per box type, the damage a tank takes on each check in UpdateTankInteraction
	/// while it overlaps the box.
	/// </summary>
	private static int BOX_SMALL_DAMAGE = 2;
	private static int BOX_BIG_DAMAGE = 3;
	private static int BOX_HUGE_DAMAGE = 4;

	/// <summary>
	/// Creates an empty list for every cell before spawning, because all later code indexes cells
	/// directly. It then spawns the three box types, which differ only in health, power, type and
	/// scale.
	/// </summary>
	public BoxManager(TankManager _tankManager, int _BoxCount, int _BOX_BIG_COUNT, int _HUGE_BOX)
	{
		MyTankManager = _tankManager;

		for (int i = 0; i < map.Length; i++)
		{
			map [i] = new List<BoxNode> ();
		}

		// Spawn normal box
		for (int i = 0; i < _BoxCount; i++)
		{
			BoxNode node = new BoxNode();
			// Spawn points stay half a unit inside each edge, so the truncated cell index falls
			// within 0..99.
			node.x = Random.Range(0.5f, 99.5f);
			node.y = Random.Range(0.5f, 99.5f);
			node.r = Random.Range(0f, 360f);

			float drift_angle = Random.Range(0f, 360f);
			node.moveVector.x = Mathf.Cos(drift_angle);
			node.moveVector.y = Mathf.Sin(drift_angle);
			node.moveVector *= Random.Range(BOX_DRIFT_SPEED_MIN, BOX_DRIFT_SPEED_MAX);
			node.ObjectMaxHealth = node.ObjectHealth = BOX_SMALL_HEALTH;

			node.ObjectPower = BOX_SMALL_DAMAGE;

			node.rotateDir = 0;
			node.boxType = BoxType.SMALL_BOX;
			node.Scale = TankManager.BOX_SCALE;

			// Registers the box in the cell its truncated position falls in; for example, (12.7,
			// 40.2) goes to index 40*100+12 = 4012.
			map[(int)node.y * 100 + (int)node.x].Add(node);
		}

		// Spawn Big Box
		for (int i = 0; i < _BOX_BIG_COUNT; i++)
		{
			BoxNode node = new BoxNode();
			node.x = Random.Range(0.5f, 99.5f);
			node.y = Random.Range(0.5f, 99.5f);
			node.r = Random.Range(0f, 360f);

			float drift_angle = Random.Range(0f, 360f);
			node.moveVector.x = Mathf.Cos(drift_angle);
			node.moveVector.y = Mathf.Sin(drift_angle);
			node.moveVector *= Random.Range(BOX_DRIFT_SPEED_MIN, BOX_DRIFT_SPEED_MAX);
			node.ObjectMaxHealth = node.ObjectHealth = BOX_BIG_HEALTH;

			node.ObjectPower = BOX_BIG_DAMAGE;

			node.rotateDir = 0;
			node.boxType = BoxType.BIG_BOX;
			node.Scale = TankManager.BOX_BIG_SCALE;

			map[(int)node.y * 100 + (int)node.x].Add(node);
		}

		// Spawn Huge Box
		for (int i = 0; i < _HUGE_BOX; i++)
		{
			BoxNode node = new BoxNode();
			node.x = Random.Range(0.5f, 99.5f);
			node.y = Random.Range(0.5f, 99.5f);
			node.r = Random.Range(0f, 360f);

			float drift_angle = Random.Range(0f, 360f);
			node.moveVector.x = Mathf.Cos(drift_angle);
			node.moveVector.y = Mathf.Sin(drift_angle);
			node.moveVector *= Random.Range(BOX_DRIFT_SPEED_MIN, BOX_DRIFT_SPEED_MAX);
			node.ObjectMaxHealth = node.ObjectHealth = BOX_HUGE_HEALTH;

			node.ObjectPower = BOX_HUGE_DAMAGE;

			node.rotateDir = 0;
			node.boxType = BoxType.HUGE_BOX;
			node.Scale = TankManager.BOX_HUGE_SCALE;

			map[(int)node.y * 100 + (int)node.x].Add(node);
		}
	}

	/// <summary>
	/// Bullets currently alive; each one is also in the cell list for its position until
	/// UpdateBullets removes it from both.
	/// </summary>
	private List<BoxNode> bullets = new List<BoxNode> ();

	#region Reusable Lists
	/// <summary>
	/// Returned by GetBoxNodes and cleared and refilled on each call, so callers must not keep it
	/// across calls.
	/// </summary>
	private List<List<BoxNode>> reuseable = new List<List<BoxNode>>();
	/// <summary>
	/// Boxes already updated in the current UpdateArea_BoxOnly call.
	/// </summary>
	private HashSet<BoxNode> updatedBoxes = new HashSet<BoxNode>();
	#endregion
	/// <summary>
	/// Appends the cell lists around pos to output without clearing it first. It takes the two
	/// columns and two rows nearest pos, widens them by one more on every side, and clamps to the
	/// grid. For example, x = 10.3 picks columns 9 and 10, widened to 8..11; x = 10.7 picks 10 and
	/// 11, widened to 9..12. The lists added are the live cell lists, not copies.
	/// </summary>
	public void GetNearby(Vector2 pos, List<List<BoxNode>> output)
	{
		float _x = pos.x;
		float _y = pos.y;

		int minX = (int)_x;
		int minY = (int)_y;
		int maxX = (int)_x;
		int maxY = (int)_y;

		// The fractional part decides whether the left or the right neighbour is nearer, so the
		// chosen pair always includes pos's own column.
		if (_x % 1 < 0.5f)
		{
			--minX;
		}
		else
		{
			++maxX;
		}

		if (_y % 1 < 0.5f)
		{
			--minY;
		}
		else
		{
			++maxY;
		}

		minX = Mathf.Clamp (minX - 1, 0, 99);
		maxX = Mathf.Clamp (maxX + 1, 0, 99);
		minY = Mathf.Clamp (minY - 1, 0, 99);
		maxY = Mathf.Clamp (maxY + 1, 0, 99);

		for (int x = minX; x <= maxX; x++)
			for (int y = minY; y <= maxY; y++)
			{
				output.Add(map[y * 100 + x]);
			}
	}

	/// <summary>
	/// Moves each bullet and re-buckets it if its cell changed. It then tests the bullet against
	/// boxes and enemy bullets in the 2x2 cells nearest it, and removes the bullet once its
	/// BulletLife is 0 or below. The loop runs backwards so that RemoveAt(i) does not skip the next
	/// bullet.
	/// </summary>
	public void UpdateBullets()
	{
		for (int i = bullets.Count - 1; i >= 0; i--)
		{
			var bullet = bullets [i];
			// Records the cell before the move, which is needed to remove the bullet from its old
			// list.
			int _x1 = (int)bullet.x;
			int _y1 = (int)bullet.y;

			bullet.UpdateBullet ();

			int _x2 = (int)bullet.x;
			int _y2 = (int)bullet.y;

			if (_x1 != _x2 || _y1 != _y2)
			{
				map[_y1*100 + _x1].Remove(bullet);
				map[_y2*100 + _x2].Add(bullet);
			}

			float _x = bullet.x;
			float _y = bullet.y;

			// Uses the same nearest-pair choice as GetNearby, but without the extra ring, so x =
			// 10.3 scans only columns 9 and 10.
			int minX = (int)_x;
			int minY = (int)_y;
			int maxX = (int)_x;
			int maxY = (int)_y;

			if (_x % 1 < 0.5f)
			{
				--minX;
			}
			else
			{
				++maxX;
			}

			if (_y % 1 < 0.5f)
			{
				--minY;
			}
			else
			{
				++maxY;
			}

			minX = Mathf.Clamp (minX, 0, 99);
			maxX = Mathf.Clamp (maxX, 0, 99);
			minY = Mathf.Clamp (minY, 0, 99);
			maxY = Mathf.Clamp (maxY, 0, 99);

			for (int x = minX; x <= maxX; x++)
			{
				for (int y = minY; y <= maxY; y++)
				{
					var map_node = map[y * 100 + x];
					// Walks the cell backwards because RecycleBox can remove the current box from
					// this list.
					for (int j = map_node.Count - 1; j >= 0; j--)
					{
						var map_node_object = map_node[j];
						if (map_node_object.boxType == BoxType.SMALL_BOX
						    || map_node_object.boxType == BoxType.BIG_BOX
						    || map_node_object.boxType == BoxType.HUGE_BOX)
						{
							float diffBoxX = map_node_object.x - bullet.x;
							float diffBoxY = map_node_object.y - bullet.y;

							// A hit needs the centres to be closer than 0.45 times the sum of the
							// scales; for example, scales 1 and 0.18 give 0.531.
							float radiusSum = (map_node_object.Scale + bullet.Scale) * 0.45f;

							if (diffBoxX * diffBoxX + diffBoxY * diffBoxY < radiusSum * radiusSum)
							{

								// Penetration counts the hits left; a bullet spawned with 1 is
								// spent by its first hit, and setting BulletLife to 0 triggers its
								// removal at the end of this loop.
								if (bullet.Penetration > 0)
								{
									bullet.Penetration--;
								}

								if (bullet.Penetration <= 0)
								{
									bullet.BulletLife = 0;
								}

								map_node_object.TakeDamage(bullet.ObjectPower);

								// Knockback and spin apply only while the box lies inside the
								// MyTankManager rectangle, but the damage above applies anywhere.
								if (map_node_object.x >= MyTankManager.MinX && map_node_object.x <= MyTankManager.MaxX &&
									map_node_object.y >= MyTankManager.MinY && map_node_object.y <= MyTankManager.MaxY)
								{
									map_node_object.moveVector += bullet.moveVector * BULLET_BOX_KNOCKBACK;
									float box_target_angle = Mathf.Atan2(diffBoxY, diffBoxX) * Mathf.Rad2Deg;
									float bullet_target_angle = Mathf.Atan2(bullet.moveVector.y, bullet.moveVector.x) * Mathf.Rad2Deg;
									// The sign of the angle from the bullet's heading to the box's
									// direction picks the spin direction, and its size grows with
									// the box's new speed; for example, speed 0.2 gives 70*0.2 =
									// 14.
									map_node_object.rotateDir = BOX_ROTATE_AMOUNT*map_node_object.moveVector.magnitude * Mathf.Sign(Mathf.DeltaAngle(bullet_target_angle, box_target_angle));
								}

							}

							// A destroyed box gives its type's experience to the bullet's owner
							// and is respawned rather than removed.
							if (map_node_object.ObjectHealth <= 0)
							{
								GiveExp(bullet.OwnerID, map_node_object.boxType);
								RecycleBox(map_node_object);
							}
						}
						else if (map_node_object.boxType == BoxType.BULLET
						         && bullet.OwnerID != map_node_object.OwnerID)
						{
							float diffBoxX = map_node_object.x - bullet.x;
							float diffBoxY = map_node_object.y - bullet.y;

							float radiusSum = (map_node_object.Scale + bullet.Scale) * 0.40f;

							if (diffBoxX * diffBoxX + diffBoxY * diffBoxY < radiusSum * radiusSum)
							{

								if (bullet.Penetration > 0)
								{
									bullet.Penetration--;
								}

								if (bullet.Penetration <= 0)
								{
									bullet.BulletLife = 0;
								}

								if (map_node_object.Penetration > 0)
								{
									map_node_object.Penetration--;
								}

								if (map_node_object.Penetration <= 0)
								{
									// The other bullet is only marked here; it leaves the grid and
									// the bullets list when UpdateBullets processes its own entry.
									map_node_object.BulletLife = 0;
								}

							}
						}
					}
				}
			}

			if (bullet.BulletLife <= 0)
			{
				// Removes the bullet from the cell found after the move, which is the list it was
				// placed in above.
				map[_y2*100 + _x2].Remove(bullet);
				bullets.RemoveAt(i);
			}
		}

	}

	/// <summary>
	/// Adds one experience event of the matching EXP_TYPE to the tank with ownerID; it does nothing
	/// if no such tank exists or if the type is not a box.
	/// </summary>
	private void GiveExp(int ownerID, BoxType type)
	{
		TankController tank = MyTankManager.GetTankByID (ownerID);
		if (tank != null)
		{
			if (type == BoxType.SMALL_BOX) {
				tank.MyStatManager.AddExp (EXP_TYPE.BOX_SMALL, 1);
			} else if (type == BoxType.BIG_BOX) {
				tank.MyStatManager.AddExp (EXP_TYPE.BOX_BIG, 1);
			} else if (type == BoxType.HUGE_BOX) {
				tank.MyStatManager.AddExp (EXP_TYPE.BOX_HUGE, 1);
			}
		}
	}

	/// <summary>
	/// Respawns a destroyed box instead of deleting it. Health refills to its type's value, speed
	/// resets to 0.1 in the same direction (a zero moveVector stays zero), and a random position is
	/// redrawn until it falls outside the MyTankManager rectangle.
	/// </summary>
	public void RecycleBox(BoxNode node)
	{
		if (node.boxType == BoxType.SMALL_BOX)
			node.ObjectHealth = BOX_SMALL_HEALTH;
		if (node.boxType == BoxType.BIG_BOX)
			node.ObjectHealth = BOX_BIG_HEALTH;
		if (node.boxType == BoxType.HUGE_BOX)
			node.ObjectHealth = BOX_HUGE_HEALTH;

		node.moveVector = node.moveVector.normalized*0.1f; // Reset box
		// Must use the old position before it is overwritten, or the box would stay in its old
		// cell list.
		map[(int)node.y*100 + (int)node.x].Remove(node);
		bool canSpawn = false;
		do
		{
			node.x = Random.Range(0.5f, 99.5f);
			node.y = Random.Range(0.5f, 99.5f);
			if (node.x < MyTankManager.MinX || node.x > MyTankManager.MaxX || node.y < MyTankManager.MinY || node.y > MyTankManager.MaxY)
			{
				canSpawn = true;
			}
		}
		while (!canSpawn);
		map[(int)node.y*100 + (int)node.x].Add(node);
	}

	/// <summary>
	/// Fires one bullet per gun transform and then applies recoil to the tank. Speed is 3.7 plus
	/// the positive part of the tank's velocity along the shot: a tank moving (1, 0) and firing
	/// along (1, 0) gives 4.7, while firing backwards stays at 3.7.
	/// </summary>
	public void SpawnBullet(TankController tank, GunInfo gunInfo)
	{
		Vector2 totalPower = Vector2.zero;
		for (int i = 0; i < gunInfo.Guns.Length; i++)
		{
			var gun = gunInfo.Guns[i];
			Vector2 gun_pos = gun.position;

			// Guns within 0.04 of a map edge fire nothing, which keeps the bullet's cell index
			// inside the grid.
			if (gun_pos.x < 0.04f || gun_pos.x > 99.96f || gun_pos.y < 0.04f || gun_pos.y > 99.96f)
			{
				continue;
			}

			BoxNode bulletNode = new BoxNode();
			bulletNode.x = gun_pos.x;
			bulletNode.y = gun_pos.y;
			bulletNode.r = gun.rotation.eulerAngles.z;
			float force = 3.7f;

			bulletNode.moveVector = gun.right;
			if (tank.MyStatManager.IsMachineGunDouble)
			{
				// Machine guns scatter the direction by a random angle about the Z axis: up to 7
				// degrees for the double version, 3 degrees otherwise.
				bulletNode.moveVector = Quaternion.AngleAxis(Random.Range(-7f, 7f), new Vector3(0,0,-1)) * bulletNode.moveVector;
			}
			else if (tank.MyStatManager.IsMachineGun)
			{
				bulletNode.moveVector = Quaternion.AngleAxis(Random.Range(-3f, 3f), new Vector3(0,0,-1)) * bulletNode.moveVector;
			}
			float moveDot = Vector2.Dot (tank.MoveVector, bulletNode.moveVector);
			if (moveDot > 0)
			{
				force += moveDot;
			}
			bulletNode.moveVector *= force;
			
			bulletNode.rotateDir = 0;
			bulletNode.boxType = BoxType.BULLET;
			// Bullets start with BulletLife 2.5, and UpdateBullets removes them once it reaches 0.
			bulletNode.BulletLife = 2.5f;
			bulletNode.OwnerID = tank.OwnerID;

			totalPower += bulletNode.moveVector;

			// Sniper levels trade power for size and penetration. Level 3 uses 0.7 of
			// GetBulletPower, truncated, so a power of 10 gives 7, and it allows 7 hits; plain
			// bullets get full power and 1 hit.
			if (tank.MyStatManager.IsSniper3)
			{
				bulletNode.Scale = 0.45f;
				bulletNode.ObjectPower = (int) (tank.MyStatManager.GetBulletPower() * 0.7f);
				bulletNode.Penetration = 7;
			}
			else if (tank.MyStatManager.IsSniper2)
			{
				bulletNode.Scale = 0.35f;
				bulletNode.ObjectPower = (int) (tank.MyStatManager.GetBulletPower() * 0.8f);
				bulletNode.Penetration = 5;
			}
			else if (tank.MyStatManager.IsSniper1)
			{
				bulletNode.Scale = 0.25f;
				bulletNode.ObjectPower = (int) (tank.MyStatManager.GetBulletPower() * 0.9f);
				bulletNode.Penetration = 3;
			}
			else
			{
				bulletNode.Scale = 0.18f;
				bulletNode.ObjectPower = (int) (tank.MyStatManager.GetBulletPower() * 1f);
				bulletNode.Penetration = 1;
			}

			map[(int)bulletNode.y*100 + (int)bulletNode.x].Add(bulletNode);
			bullets.Add(bulletNode);
		}

		// Recoil is the sum of all fired bullet velocities times -0.6, -0.4, -0.2 or -0.1 by
		// sniper level; for example, two bullets of (4, 0) with no sniper level push the tank by
		// (-0.8, 0).
		if (tank.MyStatManager.IsSniper3)
		{
			tank.AddToMoveVector(totalPower * -0.6f);
		}
		else if (tank.MyStatManager.IsSniper2)
		{
			tank.AddToMoveVector(totalPower * -0.4f);
		}
		else if (tank.MyStatManager.IsSniper1)
		{
			tank.AddToMoveVector(totalPower * -0.2f);
		}
		else
		{
			tank.AddToMoveVector(totalPower * -0.1f);
		}
	}


	/// <summary>
	/// 탱크 로직부
	/// </summary>
	public void UpdateTankInteraction(List<TankController> tanks)
	{
		// For each tank, checks the 2x2 cells nearest its position for boxes and enemy bullets it
		// overlaps. Bullets hit here are only marked spent; UpdateBullets removes them.
		for (int i = tanks.Count-1; i >= 0; i--)
		{
			var tank = tanks[i];

			float _x = tank.Position.x;
			float _y = tank.Position.y;

			int minX = (int)_x;
			int minY = (int)_y;
			int maxX = (int)_x;
			int maxY = (int)_y;

			if (_x % 1 < 0.5f)
			{
				--minX;
			}
			else
			{
				++maxX;
			}

			if (_y % 1 < 0.5f)
			{
				--minY;
			}
			else
			{
				++maxY;
			}

			minX = Mathf.Clamp (minX, 0, 99);
			maxX = Mathf.Clamp (maxX, 0, 99);
			minY = Mathf.Clamp (minY, 0, 99);
			maxY = Mathf.Clamp (maxY, 0, 99);

			for (int y = minY; y <= maxY; y++)
				for (int x = minX; x <= maxX; x++)
				{
					
					var map_node = map[y * 100 + x];
					for (int j = map_node.Count-1; j >= 0; j--)
					{
						var map_node_object = map_node[j];

						if (map_node_object.boxType == BoxType.SMALL_BOX
						    || map_node_object.boxType == BoxType.BIG_BOX
						    || map_node_object.boxType == BoxType.HUGE_BOX)
						{
							float diffBoxX = map_node_object.x - _x;
							float diffBoxY = map_node_object.y - _y;

							// Tank-box overlap uses a 0.4 factor on the sum of the scales.
							float radiusSum = (tank.Scale + map_node_object.Scale) * 0.4f;

							// 만나는 부분이 있다.
							if (diffBoxX * diffBoxX + diffBoxY * diffBoxY < radiusSum * radiusSum)
							{
								if (map_node_object.x >= MyTankManager.MinX && map_node_object.x <= MyTankManager.MaxX &&
									map_node_object.y >= MyTankManager.MinY && map_node_object.y <= MyTankManager.MaxY)
								{
									// Pushes the box and the tank apart along the centre offset,
									// scaled by 1.5 plus the tank's speed. For example, offset
									// (0.2, 0) and speed 0.5 give (0.4, 0), so the box gains (1.2,
									// 0) and the tank (-6, 0).
									Vector2 boxKnockback = new Vector2(diffBoxX, diffBoxY) * (1.5f + tank.MoveVector.magnitude);
									map_node_object.moveVector += boxKnockback * 3f;
									tank.AddToMoveVector(-boxKnockback*15f);

									float box_target_angle = Mathf.Atan2(tank.Position.y - map_node_object.y, tank.Position.x - map_node_object.x) * Mathf.Rad2Deg;
									map_node_object.rotateDir = -BOX_ROTATE_AMOUNT * tank.MoveVector.magnitude * Mathf.Sign(Mathf.DeltaAngle(tank.ForwardAngle, box_target_angle));

								}

								// Ramming damages both sides on every check while they overlap,
								// even outside the rectangle.
								map_node_object.TakeDamage(tank.MyStatManager.GetRamPowerBox());
								// wasAlive limits kill credit to the hit that takes health from
								// above 0 to 0 or below.
								bool wasAlive = tank.Health > 0;
								tank.TakeDamage(map_node_object.ObjectPower);

								if (map_node_object.ObjectHealth <= 0)
								{
									GiveExp(tank.OwnerID, map_node_object.boxType);
									RecycleBox(map_node_object);
								}
								if (wasAlive && tank.Health <= 0)
								{
									// A tank killed by a box credits the tank recorded in
									// LastHitID, with experience equal to the victim's level.
									TankController t = MyTankManager.GetTankByID(tank.LastHitID);
									if (t != null)
									{
										// Kill Credit
										t.MyStatManager.AddExp(EXP_TYPE.PLAYER, tank.MyStatManager.Level);
									}
								}
							}
						}
						else if (map_node_object.boxType == BoxType.BULLET
						         && map_node_object.OwnerID != tank.OwnerID)
						{
							float diffBoxX = map_node_object.x - _x;
							float diffBoxY = map_node_object.y - _y;

							// Bullet-tank overlap uses a wider 0.47 factor.
							float radiusSum = (tank.Scale + map_node_object.Scale) * 0.47f;

							// 만나는 부분이 있다.
							if (diffBoxX * diffBoxX + diffBoxY * diffBoxY < radiusSum * radiusSum)
							{
								bool wasAlive = tank.Health > 0;
								tank.TakeDamage(map_node_object.ObjectPower);

								if (wasAlive && tank.Health <= 0)
								{
									TankController t = MyTankManager.GetTankByID(map_node_object.OwnerID);
									if (t != null)
									{
										// Kill Credit
										t.MyStatManager.AddExp(EXP_TYPE.PLAYER, tank.MyStatManager.Level);
									}
								}
								// Set after the kill check, so later deaths from ramming boxes are
								// credited to this shooter.
								tank.LastHitID = map_node_object.OwnerID;
								TankController shooter = MyTankManager.GetTankByID(map_node_object.OwnerID);
								// Only non-player tanks are told who shot them.
								if (!tank.IsPlayer && shooter != null)
								{
									tank.MyAIManager.OnHit(shooter);
								}

								if (map_node_object.Penetration > 0)
								{
									map_node_object.Penetration--;
								}

								if (map_node_object.Penetration <= 0)
								{
									map_node_object.BulletLife = 0;
								}

							}
						}
					}
				}
		}
	}

	/// <summary>
	/// Updates every non-bullet node in the clamped cell range once and re-buckets those that
	/// moved. It then pushes each one apart from any node in its nearest 2x2 cells whose centre
	/// lies within 0.4 of their summed scales.
	/// </summary>
	public void UpdateArea_BoxOnly(float _minX, float _maxX, float _minY, float _maxY)
	{
		int minX = (int) Mathf.Clamp (_minX, 0, 99);
		int maxX = (int) Mathf.Clamp (_maxX, 0, 99);
		int minY = (int) Mathf.Clamp (_minY, 0, 99);
		int maxY = (int) Mathf.Clamp (_maxY, 0, 99);

		updatedBoxes.Clear ();
		for (int x = minX; x <= maxX; x++) {
			for (int y = minY; y <= maxY; y++) {
				var nodeList = map [y * 100 + x];
				for (int i = nodeList.Count - 1; i >= 0; i--) {
					var node = nodeList [i];
					// HashSet.Add returns false for a box already updated in this call, such as
					// one that moved into a cell scanned later.
					if (node.boxType != BoxType.BULLET && updatedBoxes.Add (node)) {
						node.UpdateBox ();
						if ((int)node.x != x || (int)node.y != y) {
							// Because the loop runs backwards, RemoveAt(i) only shifts entries
							// that were already visited.
							nodeList.RemoveAt (i);
							map [(int)node.y * 100 + (int)node.x].Add (node);
						}

						float _x = node.x;
						float _y = node.y;

						int nearMinX = (int)_x;
						int nearMinY = (int)_y;
						int nearMaxX = (int)_x;
						int nearMaxY = (int)_y;

						if (_x % 1 < 0.5f) {
							--nearMinX;
						} else {
							++nearMaxX;
						}

						if (_y % 1 < 0.5f) {
							--nearMinY;
						} else {
							++nearMaxY;
						}

						nearMinX = Mathf.Clamp (nearMinX, 0, 99);
						nearMaxX = Mathf.Clamp (nearMaxX, 0, 99);
						nearMinY = Mathf.Clamp (nearMinY, 0, 99);
						nearMaxY = Mathf.Clamp (nearMaxY, 0, 99);

						for (int y1 = nearMinY; y1 <= nearMaxY; y1++) {
							for (int x1 = nearMinX; x1 <= nearMaxX; x1++) {
								var map_node = map [y1 * 100 + x1];
								for (int j = map_node.Count - 1; j >= 0; j--) {
									var map_node_object = map_node [j];
									if (map_node_object != node) {
										float diffBoxX = map_node_object.x - node.x;
										float diffBoxY = map_node_object.y - node.y;
										// For example, centres 0.1 apart with scales 1 and 1 are
										// within 0.8, so the other node gains the offset (0.1, 0)
										// and this node loses it. Bullets in range are pushed too,
										// and a pair of boxes that are both in the area is handled
										// from each side.
										float dist = Mathf.Sqrt (diffBoxX * diffBoxX + diffBoxY * diffBoxY);
										if (dist < (map_node_object.Scale + node.Scale)*0.4f) {
											Vector2 boxForce = new Vector2 (diffBoxX, diffBoxY);
											map_node_object.moveVector += boxForce;
											node.moveVector -= boxForce;
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns the live cell lists in the clamped range, column by column, inside the shared
	/// reuseable list, which the next call clears.
	/// </summary>
	public List<List<BoxNode>> GetBoxNodes(float _minX, float _maxX, float _minY, float _maxY)
	{
		int minX = (int) Mathf.Clamp (_minX, 0, 99);
		int maxX = (int) Mathf.Clamp (_maxX, 0, 99);
		int minY = (int) Mathf.Clamp (_minY, 0, 99);
		int maxY = (int) Mathf.Clamp (_maxY, 0, 99);

		reuseable.Clear();

		for (int x = minX; x <= maxX; x++)
		{
			for (int y = minY; y <= maxY; y++)
			{
				reuseable.Add (map [y * 100 + x]);
			}
		}

		return reuseable;
	}

}
