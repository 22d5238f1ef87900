/*
 * Keeps a tank's level, experience and six stat levels, and turns each stat level from 0 to 10
 * into gameplay values through per-level tables. AddExp turns an experience event into points and
 * works through level thresholds, granting at most 60 stat points over a tank's life. After each
 * level-up, a non-player tank spends its points on random stats and may take a random weapon
 * upgrade, while a player is asked to choose through the choice group. PickWeapon sets the flags
 * that TankController reads to time shots. MyTankController must be set before AddExp or AddStat;
 * the TankController constructor sets both back-references.
 */
using UnityEngine;

public class StatManager {
	/// <summary>
	/// EXP_REQUIRED[Level] is the experience needed to leave Level; Level starts at 1, so entry 0
	/// is not read by AddExp.
	/// </summary>
	public static int[] EXP_REQUIRED = new int[]{1, 10,20,40,70,100,150,200,250,300,
		400,500,600,700,800,900,1000,1200,1400,1600,
		1800,2000,2333,2666,3000,3500,4000,4500,5000,5500,
		6000,6500,7000,8000,9000,9999,11000,12000,13000,14000,
		15000,16000,18000,19000,20000,25000,26000,27000,28000,29000,
		30000,32000,34000,36000,38000,40000,42000,44000,46000,48000,
		50000,50000,60000,70000,80000,90000,100000,120000, 140000, 160000,
		180000, 1000000, 1000000, 1000000, 1000000, 1000000};

	/// <summary>
	/// Each per-stat table has 11 entries, one for each stat level from 0 to 10, the cap that
	/// AddStat enforces.
	/// </summary>
	public static int[] MAX_HP = new int[11]{100,120,140,160,180,200,230,260,300,350,400};
	public static float[] HP_HIT_RECOVERY = new float[11]{5,4.8f,4.6f,4.4f,4.2f,4f,3.8f,3.6f,3.4f,3.2f, 3f};
	public static float[] HP_RECOVERY = new float[11]{0.6f,0.56f,0.52f,0.48f,0.44f,0.4f,0.36f,0.32f,0.28f,0.24f, 0.2f};
	public static int[] BULLET_POWER = new int[11]{10,13,16,19,23,26,29,33,36,39, 50};
	public static int[] RAM_POWER_BOX = new int[11]{10,20,30,40,60,80,100,120,140,160, 200};
	public static int[] DAMAGE_REDUCTION = new int[11]{0,1,1,1,2,2,2,3,3,3, 4};
	public static int[] RAM_POWER_PLAYER = new int[11]{2,4,6,8,10,20,30,40,60,80, 100};
	public static float[] RELOAD_SPEED = new float[11]{0.5f,0.48f,0.46f,0.44f,0.4f,0.37f,0.34f,0.3f,0.27f,0.25f, 0.2f};
	public static float[] MOVE_RATE = new float[11]{7,8,9,10,11,12,13,14,15,16, 17};
	public static float[] MOVE_MAX_SPEED = new float[11]{2.2f,2.3f,2.4f,2.5f,2.6f,2.7f,2.8f,2.9f,3f,3.1f, 3.3f};
	public static float[] DAMAGE_TAKEN = new float[11]{1f,0.9f,0.8f,0.7f,0.65f,0.6f,0.55f,0.5f,0.45f,0.4f, 0.35f};
    public static int MAX_LEVEL = 70;

	public int Level = 1;

	/// <summary>
	/// Slots as used by the getters: 0 max HP and regeneration, 1 bullet power, 2 damage-taken
	/// factor, 3 reload, 4 movement, 5 ram power and flat damage reduction.
	/// </summary>
	public int[] Stats = new int[6];

	/// <summary>
	/// TOTAL_EXP keeps growing after max level; EXP is only the progress within the current level.
	/// </summary>
	public int TOTAL_EXP;
	public int EXP;

	public int TotalStatGain;
	public int StatPoints;

	public TankController MyTankController;
	public TankManager MyTankManager;

	public int WeaponID;
	public bool IsMachineGun;
	public bool IsMachineGunDouble;
	public bool IsSniper1;
	public bool IsSniper2;
	public bool IsSniper3;

	public int GetMaxHP()
	{
		return MAX_HP[Stats[0]];
	}

	public float GetHP_REC()
	{
		return HP_RECOVERY[Stats[0]];
	}

	public float GetHP_HIT_REC()
	{
		return HP_HIT_RECOVERY[Stats[0]];
	}

	public int GetBulletPower()
	{
		return BULLET_POWER[Stats[1]];
	}

	public int GetRamPowerBox()
	{
		return RAM_POWER_BOX[Stats[5]];
	}

	public int GetRamPowerPlayer()
	{
		return RAM_POWER_PLAYER[Stats[5]];
	}

	/// <summary>
	/// The double flag is checked first. At reload stat 0, the 0.5 s base becomes 0.25 s for the
	/// double machine gun and 0.33 s for the single one.
	/// </summary>
	public float GetReloadSpeed()
	{
		if (IsMachineGunDouble)
		{
			return RELOAD_SPEED[Stats[3]] * 0.5f;
		}
		else if (IsMachineGun)
		{ 
			return RELOAD_SPEED[Stats[3]] * 0.66f;
		}
		else
		{
			return RELOAD_SPEED [Stats [3]];
		}
	}

	public float GetMoveMax()
	{
		return MOVE_MAX_SPEED[Stats[4]];
	}

	public float GetMoveRate()
	{
		return MOVE_RATE[Stats[4]];
	}

	public float GetDamageTaken()
	{
		return DAMAGE_TAKEN[Stats[2]];
	}

	public int GetDamageReduction()
	{
		return DAMAGE_REDUCTION[Stats[5]];
	}

	/// <summary>
	/// Health is left as it is; only progression and weapon state are cleared.
	/// </summary>
	public void Reset()
	{
		TotalStatGain = 0;
		StatPoints = 0;
		for (int i = 0; i < Stats.Length; i++) {
			Stats [i] = 0;
		}
		TOTAL_EXP = 0;
		EXP = 0;
		Level = 1;

		WeaponID = 0;
		IsMachineGun = false;
		IsMachineGunDouble = false;
		IsSniper1 = false;
		IsSniper2 = false;
		IsSniper3 = false;
	}

    public int EXPRequired()
    {
        return EXP_REQUIRED[Level];
    }

    /// <summary>
    /// level scales PLAYER kills (90 per level) and is the amount itself for NORMAL; any other type
    /// adds nothing.
    /// </summary>
    public void AddExp(EXP_TYPE type,int level = 1)
	{
		int exp = 0;
		if (type == EXP_TYPE.BOX_SMALL) {
			exp = 10;
		}
		if (type == EXP_TYPE.BOX_BIG) {
			exp = 30;
		}
		if (type == EXP_TYPE.BOX_HUGE) {
			exp = 100;
		}
        if (type == EXP_TYPE.PLAYER)
        {
            exp = 90 * level;
        }
        if (type == EXP_TYPE.NORMAL)
        {
            exp = level;
        }
		TOTAL_EXP += exp;

		if (MyTankController.IsPlayer) {
			MainMenu.LastPlayerScore = TOTAL_EXP;
		}

		// At MAX_LEVEL, experience only adds to TOTAL_EXP.
		if (Level != MAX_LEVEL)
        {
			EXP += exp;			
			// One gain can cross several thresholds. From level 1 with 0 EXP, a big box (30) gives
			// 30≥10, so EXP becomes 20 at level 2; then 20≥20, so EXP becomes 0 at level 3; then
			// 0<40 and the loop stops, having earned two points.
			while (EXP >= EXP_REQUIRED [Level]) {
				EXP -= EXP_REQUIRED [Level];
				if (TotalStatGain < 60) {
					Level += 1;
					// Clearing EXP ends the loop, since the threshold at MAX_LEVEL is positive.
					// This level-up can earn two points, but the second check keeps TotalStatGain
					// at or below 60.
					if (Level == MAX_LEVEL)
					{
						EXP = 0;
						StatPoints++;
						TotalStatGain++;
					}

					if (TotalStatGain < 60)
					{
						StatPoints++;
						TotalStatGain++;
					}

				} else {
					Level += 1;
					if (Level == MAX_LEVEL)
					{
						EXP = 0;
					}
				}

				// Integer Random.Range leaves out its upper bound, so stats 0 to 5 are picked.
				// Sixty points exactly fill six stats at 10.
				if (!MyTankController.IsPlayer) {
					while (StatPoints > 0) {
						AddStat (Random.Range (0, 6));
					}
				}
				if (!MyTankController.IsPlayer) {
					// Upgrades come in tiers at levels 10, 25 and 40. The else-if chain applies at
					// most one upgrade per level-up, and Random.Range(4, 6) picks 4 or 5.
					if (WeaponID == 0 && Level >= 10) {
						int r = Random.Range (0, 4);
						if (r == 0) {
							PickWeapon (1);
						}
						if (r == 1) {
							PickWeapon (2);
						}
						if (r == 2) {
							PickWeapon (3);
						}
						if (r == 3) {
							PickWeapon (17);
						}

					} else if (WeaponID == 1 && Level >= 25) {
						PickWeapon (Random.Range (4, 6));
					} else if (WeaponID == 2 && Level >= 25) {
						PickWeapon (Random.Range (6, 8));
					} else if (WeaponID == 3 && Level >= 25) {
						PickWeapon (Random.Range (8, 10));
					} else if (WeaponID == 17 && Level >= 25) {
						PickWeapon (Random.Range (18, 20));
					} else if (WeaponID == 4 && Level >= 40) {
						PickWeapon (Random.Range (0f, 1f) < 0.5f ? 11 : 14);
					} else if (WeaponID == 5 && Level >= 40) {
						PickWeapon (Random.Range (0f, 1f) < 0.5f ? 11 : 13);
					} else if (WeaponID == 6 && Level >= 40) {
						PickWeapon (Random.Range (0f, 1f) < 0.5f ? 10 : 12);
					} else if (WeaponID == 7 && Level >= 40) {
						PickWeapon (Random.Range (0f, 1f) < 0.5f ? 10 : 12);
					} else if (WeaponID == 8 && Level >= 40) {
						PickWeapon (Random.Range (0f, 1f) < 0.5f ? 12 : 15);
					} else if (WeaponID == 9 && Level >= 40) {
						PickWeapon (Random.Range (0f, 1f) < 0.5f ? 12 : 15);
					} else if (WeaponID == 18 && Level >= 40) {
						PickWeapon (Random.Range (0f, 1f) < 0.5f ? 21 : 22);
					} else if (WeaponID == 19 && Level >= 40) {
						PickWeapon (Random.Range (0f, 1f) < 0.5f ? 20 : 22);
					}
				} else {
					TryShowChoice ();
				}
			}
		}
	}

	/// <summary>
	/// Maps the current weapon and level to a choice-group menu index, with weapons 17, 18 and 19
	/// offered as menus 10, 11 and 12. It does nothing for non-player tanks.
	/// </summary>
	public void TryShowChoice()
	{
		if (MyTankController.IsPlayer) {
			if (WeaponID == 0 && Level >= 10) {
				MyTankManager.MyChoiceGroup.ShowChoice (0);
			} else if (WeaponID == 1 && Level >= 25) {
				MyTankManager.MyChoiceGroup.ShowChoice (1);
			} else if (WeaponID == 2 && Level >= 25) {
				MyTankManager.MyChoiceGroup.ShowChoice (2);
			} else if (WeaponID == 3 && Level >= 25) {
				MyTankManager.MyChoiceGroup.ShowChoice (3);
			}else if (WeaponID == 17 && Level >= 25) {
				MyTankManager.MyChoiceGroup.ShowChoice (10);
			} else if (WeaponID == 4 && Level >= 40) {
				MyTankManager.MyChoiceGroup.ShowChoice (4);
			} else if (WeaponID == 5 && Level >= 40) {
				MyTankManager.MyChoiceGroup.ShowChoice (5);
			} else if (WeaponID == 6 && Level >= 40) {
				MyTankManager.MyChoiceGroup.ShowChoice (6);
			} else if (WeaponID == 7 && Level >= 40) {
				MyTankManager.MyChoiceGroup.ShowChoice (7);
			} else if (WeaponID == 8 && Level >= 40) {
				MyTankManager.MyChoiceGroup.ShowChoice (8);
			} else if (WeaponID == 9 && Level >= 40) {
				MyTankManager.MyChoiceGroup.ShowChoice (9);
			}else if (WeaponID == 18 && Level >= 40) {
				MyTankManager.MyChoiceGroup.ShowChoice (11);
			} else if (WeaponID == 19 && Level >= 40) {
				MyTankManager.MyChoiceGroup.ShowChoice (12);
			} 
		}
	}

	/// <summary>
	/// Flags are only set to true here and cleared only by Reset, so a flag from an earlier weapon
	/// stays set. TankController gives IsSniper3 priority over IsSniper2, and IsSniper2 over
	/// IsSniper1.
	/// </summary>
	public void PickWeapon(int index)
	{
		WeaponID = index;
		if (WeaponID == 3) {
			IsMachineGun = true;
		} else if (WeaponID == 8) {
			IsMachineGunDouble = true;
		} else if (WeaponID == 12) {
			IsMachineGunDouble = true;
		} else if (WeaponID == 15) {
			IsMachineGunDouble = true;
		}
		if (WeaponID == 17) {
			IsSniper1 = true;
		} else if (WeaponID == 18) {
			IsSniper2 = true;
		} else if (WeaponID == 19) {
			IsSniper1 = true;
		} else if (WeaponID == 20) {
			IsSniper2 = true;
		} else if (WeaponID == 21) {
			IsSniper3 = true;
		} else if (WeaponID == 22) {
			IsSniper2 = true;
		}
	}

	public void AddStat(int index)
	{
		// Requests are ignored when no points remain or the stat is already 10.
		if (StatPoints > 0 && Stats[index] < 10) {
			Stats [index] += 1;
			StatPoints -= 1;

			if (index == 0) {
				// Raising HP also heals by the max-HP gain; going from 0 to 1 adds 120−100 = 20
				// health.
				int extra = MAX_HP [Stats [index]] - MAX_HP [Stats [index] - 1];
				MyTankController.Health += extra;
			}
		}
	}
}
