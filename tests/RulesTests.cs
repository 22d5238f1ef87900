/*
 * Tests the game's level, stat, weapon, damage, shooting, recovery, turning, box, bullet and AI
 * rules by calling the game classes directly. Each test builds a fresh TankManager, adds tanks
 * through the Tank helper and, where boxes or bullets are involved, a BoxManager. Frames then runs
 * bullet updates before tank interaction, so collisions resolve in the same order each time. The
 * BoxManager must be created before any AI tank, because Tank only attaches an AIManager when
 * boxes already exists.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The rules the jobs rest on, through the game's own classes without the scene.
public class RulesTests
{
	TankManager manager;
	BoxManager boxes;

	/// <summary>
	/// xUnit builds a new instance for every test, so this constructor clears Engine and sets its
	/// step to Scene.Step before each test runs.
	/// </summary>
	public RulesTests()
	{
		Engine.Clear();
		Engine.Step(Scene.Step);
		manager = new GameObject("TankManager").AddComponent<TankManager>();
		manager.MyChoiceGroup = new GameObject("Choices").AddComponent<ChoiceGroup>();
		manager.MyChoiceGroup.Choices = new RectTransform[0];
	}

	/// <summary>
	/// New tanks start at half scale with full health and are added to AllTanks so that Frames and
	/// the AI can see them. Player tanks and tanks made before boxes is set get no AIManager.
	/// </summary>
	TankController Tank(float x, float y, bool player = false)
	{
		TankController tank = new TankController(manager);
		tank.IsPlayer = player;
		tank.Position = new Vector2(x, y);
		tank.Scale = 0.5f;
		tank.Health = tank.MyStatManager.GetMaxHP();
		if (!player && boxes != null) tank.MyAIManager = new AIManager(tank, manager, boxes);
		manager.AllTanks.Add(tank);
		return tank;
	}

	// A field holding one small box, seen through a view of 10 x 10 around it.
	BoxNode OneBox()
	{
		// Single() fails the test unless this field holds exactly one small box.
		boxes = new BoxManager(manager, 1, 0, 0);
		BoxNode box = Nodes().Single();
		manager.MinX = box.x - 5; manager.MaxX = box.x + 5;
		manager.MinY = box.y - 5; manager.MaxY = box.y + 5;
		return box;
	}

	/// <summary>
	/// Scans grid cells 0 to 99 on both axes and keeps one node type. Bullets are BoxNodes too, so
	/// this can also count live bullets.
	/// </summary>
	List<BoxNode> Nodes(BoxType type = BoxType.SMALL_BOX)
	{
		return boxes.GetBoxNodes(0, 99, 0, 99).SelectMany(n => n).Where(n => n.boxType == type).ToList();
	}

	/// <summary>
	/// Places a gun at the tank's position, angle and scale, then spawns the bullet directly
	/// without going through the tank's own shooting path.
	/// </summary>
	void Fire(TankController tank)
	{
		GunInfo gun = Scene.MakeGun(tank.MyStatManager.WeaponID);
		gun.transform.position = tank.Position;
		gun.transform.rotation = Quaternion.Euler(0, 0, tank.ForwardAngle);
		gun.transform.localScale = new Vector3(tank.Scale, tank.Scale, 1);
		boxes.SpawnBullet(tank, gun);
	}

	void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			boxes.UpdateBullets();
			boxes.UpdateTankInteraction(manager.AllTanks);
		}
	}

	[Fact]
	public void LevelsGiveOneStatPointEachUpToSixty()
	{
		StatManager stats = Tank(50, 50, true).MyStatManager;
		stats.AddExp(EXP_TYPE.NORMAL, 1140);
		// 1140 exp reaches level 10, and each of the 9 levels gained gives one stat point.
		Assert.Equal(10, stats.Level);
		Assert.Equal(9, stats.StatPoints);
		Assert.Equal(1140, MainMenu.LastPlayerScore);
		Assert.True(manager.MyChoiceGroup.Show);

		// A very large amount stops at MAX_LEVEL with 60 points and EXP cleared to 0, yet
		// TOTAL_EXP still counts every amount. PLAYER exp of 2 adds 180 to it.
		stats.AddExp(EXP_TYPE.NORMAL, 10000000);
		Assert.Equal(StatManager.MAX_LEVEL, stats.Level);
		Assert.Equal(60, stats.StatPoints);
		Assert.Equal(0, stats.EXP);
		stats.AddExp(EXP_TYPE.PLAYER, 2);
		Assert.Equal(StatManager.MAX_LEVEL, stats.Level);
		Assert.Equal(10000000 + 1140 + 180, stats.TOTAL_EXP);
	}

	[Fact]
	public void StatsCostAPointStopAtTenAndHealthRaisesHealth()
	{
		TankController tank = Tank(50, 50, true);
		StatManager stats = tank.MyStatManager;
		// With no points left, AddStat changes nothing.
		stats.AddStat(0);
		Assert.Equal(0, stats.Stats[0]);
		stats.StatPoints = 12;
		// Twelve tries spend only ten points, because stat 0 stops at 10. Raising it to 10 lifts
		// both max HP and current health to 400.
		for (int i = 0; i < 12; i++) stats.AddStat(0);
		Assert.Equal(10, stats.Stats[0]);
		Assert.Equal(2, stats.StatPoints);
		Assert.Equal(400, tank.Health);
		Assert.Equal(400, stats.GetMaxHP());
	}

	[Fact]
	public void AiSpendsItsPointsAndPicksWeaponsByItself()
	{
		StatManager stats = Tank(50, 50).MyStatManager;
		// The AI spends all 9 points by itself and picks one of weapons 1, 2, 3 or 17. By level 25
		// it has moved on to a weapon outside that set.
		stats.AddExp(EXP_TYPE.NORMAL, 1140);
		Assert.Equal(0, stats.StatPoints);
		Assert.Equal(9, stats.Stats.Sum());
		Assert.Contains(stats.WeaponID, new[] { 1, 2, 3, 17 });
		stats.AddExp(EXP_TYPE.NORMAL, 25000);
		Assert.True(stats.Level >= 25);
		Assert.DoesNotContain(stats.WeaponID, new[] { 0, 1, 2, 3, 17 });
	}

	[Fact]
	public void WeaponsSetMachineGunAndSniperFlags()
	{
		StatManager stats = Tank(50, 50).MyStatManager;
		stats.PickWeapon(3);
		Assert.True(stats.IsMachineGun);
		Assert.Equal(StatManager.RELOAD_SPEED[0] * 0.66f, stats.GetReloadSpeed());
		stats.PickWeapon(21);
		Assert.True(stats.IsSniper3);
		// Reset clears both flags and the weapon.
		stats.Reset();
		Assert.False(stats.IsMachineGun || stats.IsSniper3);
		Assert.Equal(0, stats.WeaponID);
	}

	[Fact]
	public void DamageIsScaledReducedAndFloored()
	{
		TankController tank = Tank(50, 50);
		tank.MyStatManager.Stats[2] = 2;
		tank.MyStatManager.Stats[5] = 4;
		tank.TakeDamage(20);
		// The asserted result of 20 damage with these stats is 86 health, and the hit restarts the
		// recovery timer. A 1 point hit leaves health at 86, and overkill stops at 0.
		Assert.Equal(100 - (16 - 2), tank.Health);
		Assert.Equal(StatManager.HP_HIT_RECOVERY[0], tank.TimeTillRecover);
		tank.TakeDamage(1);
		Assert.Equal(86, tank.Health);
		tank.TakeDamage(1000);
		Assert.Equal(0, tank.Health);
	}

	[Fact]
	public void ShootingWaitsForTheReloadLongerForSnipers()
	{
		TankController tank = Tank(50, 50);
		tank.IsShooting = true;
		tank.Update();
		Assert.True(tank.TrySpawningBullet);
		// The first Update fires at once and sets a 0.5 delay, so 29 more updates bring no second
		// shot. Weapon 17 sets a 0.75 delay instead.
		Assert.Equal(0.5f, tank.ShootDelay);
		tank.TrySpawningBullet = false;
		for (int i = 0; i < 29; i++) tank.Update();
		Assert.False(tank.TrySpawningBullet);

		TankController sniper = Tank(50, 50);
		sniper.MyStatManager.PickWeapon(17);
		sniper.IsShooting = true;
		sniper.Update();
		Assert.Equal(0.75f, sniper.ShootDelay);
	}

	[Fact]
	public void HealthRecoversAfterTheHitDelayUpToMax()
	{
		TankController tank = Tank(50, 50);
		tank.TakeDamage(12);
		// After 12 damage, health is still 88 at 298 updates. Ten more seconds' worth of updates
		// refill it to 100 and no higher.
		for (int i = 0; i < 60 * 5 - 2; i++) tank.Update();
		Assert.Equal(88, tank.Health);
		for (int i = 0; i < 60 * 10; i++) tank.Update();
		Assert.Equal(100, tank.Health);
	}

	[Fact]
	public void TankTurnsTheShortWayAtItsTurnRate()
	{
		TankController tank = Tank(50, 50);
		tank.ForwardAngle = 10;
		// Turning from 10 to -30 goes down through 0, not up through 180. One update moves 13.33
		// degrees to 356.67, and three updates land on 330, which is -30 wrapped.
		tank.RotateTowards(-30);
		tank.Update();
		Assert.Equal(356.67f, tank.ForwardAngle, 2);
		tank.Update();
		tank.Update();
		Assert.Equal(330, tank.ForwardAngle, 3);
	}

	[Fact]
	public void BoxesSlowWrapTheirAngleAndStayOnTheField()
	{
		// Near the right edge, x ends at 99.98 instead of 111.9. The angle 5 with a spin of -600
		// wraps to 355.
		BoxNode box = new BoxNode { x = 99.9f, y = 50, r = 5, rotateDir = -600, moveVector = new Vector2(12, 0) };
		box.UpdateBox();
		Assert.Equal(99.98f, box.x);
		Assert.Equal(355, box.r, 3);
		// Speed decays by 0.95 per update. At 0.1 it is left unchanged.
		Assert.Equal(12 * 0.95f, box.moveVector.x, 4);
		box.moveVector = new Vector2(0.1f, 0);
		box.UpdateBox();
		Assert.Equal(0.1f, box.moveVector.x);
		box.TakeDamage(30);
		Assert.Equal(0, box.ObjectHealth);
	}

	[Fact]
	public void BulletsDamageKnockBackAndRecycleBoxesForExp()
	{
		BoxNode box = OneBox();
		// The tank sits 0.8 units on the field-center side of the box and faces it, so the shots
		// push the box toward the field edge.
		float side = box.x > 50 ? 1 : -1;
		TankController tank = Tank(box.x - 0.8f * side, box.y);
		tank.ForwardAngle = side > 0 ? 0 : 180;
		Fire(tank);
		// Recoil pushes the shooter opposite to its aim.
		Assert.True(tank.MoveVector.x * side < 0);
		Frames(30);
		Assert.Equal(8, box.ObjectHealth);
		Assert.True(box.moveVector.x * side > 0);
		Assert.Empty(Nodes(BoxType.BULLET));

		Fire(tank);
		Frames(30);
		Assert.Equal(18, box.ObjectHealth);
		// After the second shot the box has left the 10 x 10 view set in OneBox, and the shooter
		// has gained 10 exp.
		Assert.False(box.x >= manager.MinX && box.x <= manager.MaxX && box.y >= manager.MinY && box.y <= manager.MaxY);
		Assert.Equal(10, tank.MyStatManager.TOTAL_EXP);
	}

	[Fact]
	public void RammingHurtsBothTankAndBox()
	{
		BoxNode box = OneBox();
		// Placing the tank on the box makes them overlap in the first frame.
		TankController tank = Tank(box.x, box.y);
		Frames(1);
		Assert.Equal(8, box.ObjectHealth);
		Assert.Equal(98, tank.Health);
	}

	[Fact]
	public void EnemyBulletsCancelEachOther()
	{
		OneBox();
		TankController left = Tank(10, 10);
		// The tanks are 3 units apart and face each other, so their bullets meet between them and
		// neither tank is hit.
		TankController right = Tank(13, 10);
		right.ForwardAngle = 180;
		Fire(left);
		Fire(right);
		Frames(40);
		Assert.Empty(Nodes(BoxType.BULLET));
		Assert.Equal(100, left.Health);
		Assert.Equal(100, right.Health);
	}

	[Fact]
	public void BulletsHurtTanksAndAKillGivesExp()
	{
		OneBox();
		TankController shooter = Tank(10, 10);
		TankController target = Tank(12, 10);
		Fire(shooter);
		Frames(40);
		Assert.Equal(90, target.Health);
		Assert.Equal(shooter.OwnerID, target.LastHitID);
		Assert.Equal(shooter.OwnerID, target.MyAIManager.aiHunt.LastHitID);
		// Being hit records the shooter on both the tank and its AI, and locks the AI's target for
		// 1 to 2.
		Assert.InRange(target.MyAIManager.aiHunt.LockTargetTime, 1, 2);
		target.Health = 5;
		Fire(shooter);
		Fire(shooter);
		Frames(40);
		Assert.Equal(0, target.Health);
		// Two shots into a target with 5 health kill it and give the shooter 90 exp.
		Assert.Equal(90, shooter.MyStatManager.TOTAL_EXP);
	}

	[Fact]
	public void MachineGunsSpreadAndSnipersHitHarderWithMoreRecoil()
	{
		boxes = new BoxManager(manager, 0, 0, 0);
		TankController gunner = Tank(20, 20);
		gunner.MyStatManager.PickWeapon(8);
		for (int i = 0; i < 10; i++) Fire(gunner);
		float[] angles = Nodes(BoxType.BULLET).Select(b => Mathf.Atan2(b.moveVector.y, b.moveVector.x) * Mathf.Rad2Deg).ToArray();
		Assert.True(angles.Max() - angles.Min() > 1);
		// Ten shots from weapon 8 spread by more than 1 degree but stay within 7 degrees of the
		// aim.
		Assert.All(angles, a => Assert.InRange(a, -7.01f, 7.01f));

		TankController sniper = Tank(60, 60);
		sniper.MyStatManager.PickWeapon(21);
		Fire(sniper);
		BoxNode shot = Nodes(BoxType.BULLET).Single(b => b.OwnerID == sniper.OwnerID);
		Assert.Equal(7, shot.Penetration);
		Assert.Equal(7, shot.ObjectPower);
		Assert.Equal(-3.7f * 0.6f * 7 * Scene.Step, sniper.MoveVector.x, 4);
	}

	[Fact]
	public void AiHuntsNearTanksSparingNewPlayersBeyondTwoUnits()
	{
		boxes = new BoxManager(manager, 0, 0, 0);
		TankController ai = Tank(50, 50);
		// Player is 3 units away, then 1.9, then 10. Only at 1.9 does the AI shoot this new level
		// 1 player.
		TankController player = Tank(53, 50, true);
		ai.MyAIManager.Update();
		ai.MyAIManager.Update();
		Assert.False(ai.IsShooting);
		player.Position = new Vector2(51.9f, 50);
		ai.MyAIManager.Update();
		ai.MyAIManager.Update();
		Assert.True(ai.IsShooting);
		player.Position = new Vector2(60, 50);
		ai.MyAIManager.Update();
		ai.MyAIManager.Update();
		Assert.False(ai.IsShooting);
	}

	[Fact]
	public void ShotAiChargesItsShooterAtAnyRangeUntilItIsGone()
	{
		boxes = new BoxManager(manager, 0, 0, 0);
		TankController ai = Tank(50, 50);
		TankController shooter = Tank(50, 70);
		// The shooter is 20 units straight above, so the AI aims at 90 degrees and drives toward
		// it at a range where it would not otherwise hunt. Removing the shooter clears the lock to
		// 0.
		ai.MyAIManager.OnHit(shooter);
		ai.MyAIManager.Update();
		Assert.Equal(90, ai.TargetForward, 3);
		Assert.True(ai.IsShooting && ai.MoveVector.y > 0);
		manager.AllTanks.Remove(shooter);
		ai.MyAIManager.Update();
		Assert.Equal(0, ai.MyAIManager.aiHunt.LockTargetTime);
	}
}
